/*
 * Shows the Player's state on screen every frame: the coin and feed counters, a lose panel while
 * isFeeded is set, and a win panel with a victory sound once three coins are collected. Return is
 * a button handler that hides the lose panel, clears isFeeded to give control back, and switches
 * from the end sound to the level music.
 */
using UnityEngine;
using TMPro;

public class UI_Manager : MonoBehaviour
{
    public GameObject Win_canva;
    public GameObject Lose_canva;
    public TextMeshProUGUI Coin_text;
    public TextMeshProUGUI Feed_text;

    private Player player;
    /// <summary>
    /// Limits the win panel and victory sound to a single trigger.
    /// </summary>
    bool hasWon;


    void Start()
    {
        player = FindObjectOfType<Player>();
        // With no Player in the scene, both panels keep their scene state and Update does nothing.
        if (player == null) return;
        Win_canva.SetActive(false);
        Lose_canva.SetActive(false);
    }

    
    void Update()
    {
        if (player == null) return;
        Coin_text.text = "Coin: " + player.coin + "/3";
        Feed_text.text = "Feed: " + player.feed;
        if (player.isFeeded)
            Lose_canva.SetActive(true);
        else
            Lose_canva.SetActive(false);

        if(player.coin == 3 && !hasWon)
        {
            hasWon = true;
            Win_canva.SetActive(true);
            player.sound_Victory.PlayOneShot(player.sound_Victory.clip);
        }
    }
    public void Return()
    {
        Lose_canva.SetActive(false);
        player.isFeeded = false;
        player.sound_End.Stop();
        player.sound_Level.Play();
    }
}
