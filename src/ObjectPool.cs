/*
 * Keeps a queue of inactive bullet objects that is built in Awake, so components asking for
 * bullets in their own Start find the pool ready. GetObject hands out a queued bullet, or makes a
 * new one when the queue is empty. ReturnObject deactivates a bullet and keeps it only while the
 * queue holds fewer than poolSize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public GameObject bulletPrefab;
    public int poolSize = 2;
    private Queue<GameObject> pool;

    void Awake()
    {
        pool = new Queue<GameObject>();

        for (int i = 0; i < poolSize; i++)
        {
            GameObject bullet = Instantiate(bulletPrefab);
            bullet.SetActive(false);
            pool.Enqueue(bullet);
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public GameObject GetObject()
    {
        if (pool.Count > 0)
        {
            GameObject bullet = pool.Dequeue();
            bullet.SetActive(true);
            return bullet;
        }
        else
        {
            GameObject bullet = Instantiate(bulletPrefab);
            bullet.SetActive(true);
            return bullet;
        }
    }

    public void ReturnObject(GameObject obj)
    {
        obj.SetActive(false);
        // Extra bullets made while the pool was empty are destroyed here instead of growing the
        // queue past poolSize.
        if (pool.Count < poolSize)
        {
            pool.Enqueue(obj);
        }
        else
        {
            Destroy(obj);
        }
    }
}
