/*
 * Drives an enemy with a NavMeshAgent that chases the player every frame, after placing it at a
 * set start position, and spins its tongue object.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyFollow : MonoBehaviour
{
    public Transform player;
    public GameObject tongue;
    NavMeshAgent agent;

    [SerializeField] private Vector3 rotateVector;
    [SerializeField] private Vector3 startPosition;
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        transform.position = startPosition;
    }

    void Update()
    { 
            tongue.transform.Rotate(rotateVector * Time.deltaTime);
            // With no player assigned, the tongue still spins but the agent gets no destination.
            if (player != null)
            {
             agent.SetDestination(player.position);
            }
    }
}
