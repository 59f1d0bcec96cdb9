/*
 * Teleports anything on the player layer that touches a small sphere at gateCheck to a fixed
 * destination point.
 */
using UnityEngine;

public class GateController : MonoBehaviour
{
    [SerializeField] private LayerMask playerLayer;
    [SerializeField] private Transform gateCheck;
    [SerializeField] private Vector3 destination_point;
    private bool isGate;
    void Start()
    {

    }

    void Update()
    {
        // Both queries use the same 0.2 radius and layer: OverlapSphere lists the colliders to
        // move, and CheckSphere only says whether any are there.
        Collider[] colliderObjects = Physics.OverlapSphere(gateCheck.position, 0.2f, playerLayer);
        isGate = Physics.CheckSphere(gateCheck.position, 0.2f, playerLayer);
        if (isGate)
        {
            foreach (Collider player in colliderObjects)
            {
                player.transform.position = destination_point;
            }
        }
    }
}
