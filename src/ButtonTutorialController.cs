/*
 * Toggles a tutorial image on and off from a UI button, starting with it hidden and the flag
 * false.
 */
using UnityEngine;

public class ButtonTutorialController : MonoBehaviour
{
    [SerializeField] private GameObject tutorialImage;
    public bool isTutorial;

    void Start()
    {
        tutorialImage.SetActive(false);
        isTutorial = false;
    }

    void Update()
    {

    }
    public void ButtonTutorial()
    {
        // The flag flips even when no image is assigned; the image only follows it when one
        // exists.
        isTutorial = !isTutorial;
        if(tutorialImage != null)
        {
            if (isTutorial)
            {
                tutorialImage.SetActive(true);
            }
            else
            {
                tutorialImage.SetActive(false);
            }
        }
    }
}
