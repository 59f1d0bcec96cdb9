/*
 * A turret that casts a ray forward from its muzzle each frame. When the first hit within 20 units
 * on the player layer is tagged Player and the cooldown has run out, it fires a bullet taken from
 * an ObjectPool along its own forward direction.
 */
using UnityEngine;

public class GunController : MonoBehaviour
{
    [SerializeField] private LayerMask playerLayer;
    public float TimeBtwFire = 1f;
    public float bulletSpeed = 5f;
    public Transform pointGun;
    public ObjectPool bulletPool;
    
    /// <summary>
    /// Starts at zero and counts down every frame, so the first shot can fire as soon as the player
    /// is seen; Shoot resets it to TimeBtwFire.
    /// </summary>
    private float timeBtwFire;

    void Start()
    {
        
    }

    void Update()
    {
        Ray ray = new Ray(pointGun.position, transform.forward);
        timeBtwFire -= Time.deltaTime;

        if (Physics.Raycast(ray, out RaycastHit hit, 20f, playerLayer) &&
            hit.collider.gameObject.CompareTag("Player") && timeBtwFire < 0)
        {
            Shoot();
        }

        Debug.DrawRay(pointGun.position, transform.forward * 10, Color.red);
    }

    void Shoot()
    {
        timeBtwFire = TimeBtwFire;

        GameObject bullet = bulletPool.GetObject();
        bullet.transform.position = pointGun.position;
        bullet.transform.rotation = pointGun.rotation;
        // The velocity uses this object's forward direction, while the rotation is copied from
        // pointGun.
        bullet.GetComponent<Rigidbody>().velocity = transform.forward * bulletSpeed;
    }
}
