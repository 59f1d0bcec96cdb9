/*
 * Keeps the camera at the fixed offset from the player that is measured once at start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform Player;
    Vector3 PlayerCameraVector;
    void Start()
    {
        PlayerCameraVector = Player.transform.position - transform.position;
    }

    /// <summary>
    /// LateUpdate runs after the player has moved this frame.
    /// </summary>
    void LateUpdate()
    {
        transform.position = Player.transform.position - PlayerCameraVector;
    }
}
