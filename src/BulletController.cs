/*
 * Returns a bullet to the scene's ObjectPool as soon as it collides with anything.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        FindObjectOfType<ObjectPool>().ReturnObject(gameObject);
    }
}
