/*
 * Swings a hammer child object back and forth between two local rotations forever, pausing at each
 * end. Start sets the first pose and launches the coroutine. The coroutine turns the hammer at
 * maxDegreesDelta degrees per second toward the current target, snaps it there, waits
 * pauseDuration seconds and then reverses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HammerController : MonoBehaviour
{
    public GameObject hammer_02;

    /// <summary>
    /// Degrees per second, so with the defaults the 90 degree swing takes about one second each
    /// way.
    /// </summary>
    [SerializeField] private float maxDegreesDelta  = 90f;
    [SerializeField] private Vector3 startEuler = new Vector3(0f, 0f, 0f); 
    [SerializeField] private Vector3 endEuler = new Vector3(0f, 0f, 90f);
    [SerializeField] private float pauseDuration = 1f;

    private bool isGoingToEnd = true;
    private Quaternion startRotation;
    private Quaternion endRotation;

    void Start()
    {
        startRotation = Quaternion.Euler(startEuler);
        endRotation = Quaternion.Euler(endEuler);
        hammer_02.transform.localRotation = startRotation;

        StartCoroutine(RotateHammerLoop());
    }
    IEnumerator RotateHammerLoop()
    {
        while (true)
        {
            Quaternion target = isGoingToEnd ? endRotation : startRotation;

            // The loop stops within 0.1 degree, and the assignment after it snaps exactly to the
            // target so small leftovers don't build up over many swings.
            while (Quaternion.Angle(hammer_02.transform.localRotation, target) > 0.1f)
            {
                hammer_02.transform.localRotation = Quaternion.RotateTowards(hammer_02.transform.localRotation, target, maxDegreesDelta  * Time.deltaTime);
                yield return null;
            }
            hammer_02.transform.localRotation = target;
            yield return new WaitForSeconds(pauseDuration);
            isGoingToEnd = !isGoingToEnd;
        }
    }
}
