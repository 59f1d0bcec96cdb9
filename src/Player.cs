/*
 * A grid-stepping player: arrow keys move it one stepSize along world X or Z, Space jumps with an
 * impulse, and small sphere checks around it block moves into walls and detect hits from above.
 * Falling below -10, a hit on the head sphere, or touching a Bullet or Enemy sends it back to the
 * restart position, adds one to feed and sets isFeeded, which blocks input until UI_Manager clears
 * it. Each coin collected becomes the new restart point and counts toward the three that end the
 * level. At the end of every frame, X and Z are rounded to whole numbers to keep it on the grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] private float stepSize = 1f;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private Transform groundCheck;
    [SerializeField] private Transform headCheck;
    [SerializeField] private Transform frontCheck;
    [SerializeField] private Transform backCheck;
    [SerializeField] private Transform leftCheck;
    [SerializeField] private Transform rightCheck;
    [SerializeField] private float jumpForce  = 5f;
    public Transform metarig_Player;

    /// <summary>
    /// Coins collected; at 3, input stops here and UI_Manager shows the win panel.
    /// </summary>
    public int coin;
    /// <summary>
    /// Number of times the player has been sent back; it only ever increases.
    /// </summary>
    public int feed;
    /// <summary>
    /// Set on each death; while it is true, Update skips Move and Jump.
    /// </summary>
    public bool isFeeded;

    public AudioSource sound_Bit;
    public AudioSource sound_Level;
    public AudioSource sound_End;
    public AudioSource sound_Coin;
    public AudioSource sound_Victory;

    public Animator amin;
    Rigidbody rb;

    bool isGrounded;
    bool isHammer;

    /// <summary>
    /// Set each frame by sphere checks at the side markers, and read by Move to refuse a step
    /// toward a blocked side.
    /// </summary>
    bool isFront;
    bool isBack;
    bool isLeft;
    bool isRight;

    /// <summary>
    /// Starts at the spawn position and moves to the position of each coin collected.
    /// </summary>
    Vector3 restartPosition;

    void Start()
    {
        rb = GetComponent<Rigidbody>();

        restartPosition = transform.position;
        coin = 0;
        feed = 0;
        isFeeded = false;
        
        sound_Level.Play();
    }

    void Update()
    {
        // Input is ignored after a death until isFeeded is cleared, and for good once three coins
        // are collected; in either state the level music is stopped every frame.
        if (!isFeeded && coin != 3)
        {
            Move();
            Jump();
        }
        else
        {
            sound_Level.Stop();
        }
            //check
            isHammer = Physics.CheckSphere(headCheck.position, 0.2f, groundLayer);

            isFront = Physics.CheckSphere(frontCheck.position, 0.2f, groundLayer);
            isBack = Physics.CheckSphere(backCheck.position, 0.2f, groundLayer);
            isLeft = Physics.CheckSphere(leftCheck.position, 0.2f, groundLayer);
            isRight = Physics.CheckSphere(rightCheck.position, 0.2f, groundLayer);

            // Death checks still run while input is blocked, so any ground-layer object touching
            // the head sphere keeps resetting the player.
            if (transform.position.y < -10f || isHammer)
            {
                transform.position = restartPosition;
                feed++;
                isFeeded = true;
                sound_End.Play();
            }
            //check
            transform.position = new Vector3(Mathf.Round(transform.position.x), transform.position.y, Mathf.Round(transform.position.z));
    }
    /// <summary>
    /// Clears isAction half a second after a step or jump so the animator can go back to idle; each
    /// action starts its own copy of this coroutine.
    /// </summary>
    IEnumerator ResetActionAnim()
    {
        yield return new WaitForSeconds(0.5f); // Chờ animation (trigger) phát xong
        amin.SetBool("isAction", false); // quay lại animation idle
    }
    void Move()
    {
        Vector3 direction = Vector3.zero;
        // Up moves along +X and is blocked by the right check, Down along -X by the left check,
        // Left along +Z by the front check, and Right along -Z by the back check. Only one key is
        // taken per frame, in that order.
        if (Input.GetKeyDown(KeyCode.UpArrow) && !isRight)
            direction = new Vector3(1, 0, 0);
        else if (Input.GetKeyDown(KeyCode.DownArrow) && !isLeft)
            direction = new Vector3(-1, 0, 0);
        else if (Input.GetKeyDown(KeyCode.LeftArrow) && !isFront)
            direction = new Vector3(0, 0, 1);
        else if (Input.GetKeyDown(KeyCode.RightArrow) && !isBack)
            direction = new Vector3(0, 0, -1);

        if (direction != Vector3.zero)
        {
            // Raises the ray origin half a unit above the player's position.
            Vector3 rayOrigin = transform.position + (Vector3.up * 0.5f);
            Ray ray = new Ray(rayOrigin, direction);
            Debug.DrawRay(rayOrigin, direction * stepSize, Color.red, 1f);

            if (Physics.Raycast(ray, out RaycastHit hitInfo, 100f, groundLayer))
            {

                Vector2 currentXZ = new Vector2(transform.position.x, transform.position.z);
                Vector2 hitXZ = new Vector2(hitInfo.collider.transform.position.x, hitInfo.collider.transform.position.z);

                // The step is cancelled only when the hit object's centre lies on the target cell:
                // from (2, y, 3) moving +X the target is (3, 3) in XZ, so a block centred at (3,
                // y, 3) stops the step but one at (5, y, 3) does not.
                if (Vector2.Distance(currentXZ + new Vector2(direction.x, direction.z), hitXZ) < 0.1f)
                {
                    return;
                }
            }

            // Faces the model along the move direction, with an extra -90 degree turn about X
            // applied after it.
            metarig_Player.rotation = Quaternion.LookRotation(direction.normalized) * Quaternion.Euler(-90, 0, 0);
            transform.position += direction * stepSize;
            sound_Bit.Play();
            
            amin.SetBool("isAction", true);
            // Action is 0 for a step here and 1 for a jump, so the animator can tell them apart.
            amin.SetFloat("Action", 0f);
            StartCoroutine(ResetActionAnim());
        }
    }

    void Jump()
    {
        // Jumping is allowed only while the ground sphere touches the ground layer, which rules
        // out jumping again in mid-air.
        isGrounded = Physics.CheckSphere(groundCheck.position, 0.2f, groundLayer);
        if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
        {
            rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
            sound_Bit.Play();

            amin.SetBool("isAction", true);
            amin.SetFloat("Action", 1f);
            StartCoroutine(ResetActionAnim());
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Same reset as falling or a hit on the head.
        if (collision.gameObject.CompareTag("Bullet") || collision.gameObject.CompareTag("Enemy"))
        {
            transform.position = restartPosition;
            feed++;
            isFeeded = true;
            sound_End.Play();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Coin"))
        {
            // The coin's position becomes the new restart point before the coin is destroyed.
            restartPosition = other.gameObject.transform.position;
            coin++;
            sound_Coin.Play();
            Destroy(other.gameObject);
        }
    }
}
