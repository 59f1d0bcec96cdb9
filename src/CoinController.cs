/*
 * Spins a coin every frame at rotateVector degrees per second around each axis.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    [SerializeField] private Vector3 rotateVector;

    void Start()
    {
        
    }

    void Update()
    {
        transform.Rotate(rotateVector * Time.deltaTime);
    }
}
