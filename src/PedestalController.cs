/*
 * Moves a platform back and forth between two world positions in an endless loop, waiting
 * pauseDuration seconds at each end. While the player touches the platform, the player is parented
 * to it so it rides along.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PedestalController : MonoBehaviour
{
    [SerializeField] private Vector3 startRange;
    [SerializeField] private Vector3 endRange;
    [SerializeField] private float moveSpeed  = 2f;
    [SerializeField] private float pauseDuration = 1f;

    private bool isGoingToEnd = true;
    public Transform Player;

    void Start()
    {
        transform.position = startRange;
        StartCoroutine(MovePlatform());
    }

    IEnumerator MovePlatform()
    {
        while (true)
        {
            Vector3 target = isGoingToEnd ? endRange : startRange;

            while (Vector3.Distance(transform.position, target) > 0.05f)
            {
                // Moves moveSpeed units per second along the straight line; at 2 units per second
                // and 60 frames per second that is about 0.033 units per frame, below the 0.05
                // stop distance.
                Vector3 direction = (target - transform.position).normalized;
                transform.position += direction * moveSpeed  * Time.deltaTime;
                yield return null;
            }

            // Snapping to the exact endpoint makes the next leg start from it.
            transform.position = target;

            yield return new WaitForSeconds(pauseDuration);
            isGoingToEnd = !isGoingToEnd;
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // As a child, the player inherits the platform's movement; leaving the platform
            // returns it to the scene root.
            collision.transform.SetParent(transform);
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.transform.SetParent(null);
        }
    }
}
