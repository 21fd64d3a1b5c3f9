/*
 * Moves the local player sideways and allows one jump from the ground plus one extra jump in the
 * air. PlayerInput writes h and calls Jump, and FixedUpdate then moves by h and refreshes the
 * grounded state that Jump reads. Only the owning machine runs this movement.
 */
using UnityEngine;
using Mirror;

public class PlayerMovement : NetworkBehaviour
{
    [SerializeField] private float speed = 5f;
    [SerializeField] private float jumpForce = 5f;
    [SerializeField] private float groundedDistance = 1f;

    Rigidbody rb;
    private bool isGrounded;
    /// <summary>
    /// Counts the air jumps left; GroundCheck restores it to 1 on landing.
    /// </summary>
    private int doubleJumps = 1;
    [HideInInspector] public float h;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if(rb == null)
        {
            Debug.LogError(gameObject + "has no rigid body");
        }

        // Every player's copy asks the camera focus to rescan, so each machine's shared camera picks
        // up players spawned before it and after it.
        GameObject.FindGameObjectWithTag("CameraFocus").GetComponent<LevelFocus>().GetPlayers();

        // Gravity and dynamic physics are switched on only for the owner's copy.
        if (!isLocalPlayer) return;

        rb.useGravity = true;
        rb.isKinematic = false;
    }

    void Update()
    {
        if (!isLocalPlayer) return;
    }

    void FixedUpdate()
    {
        if (!isLocalPlayer) return;
        MovePlayer(h);
        GroundCheck();
    }



    void MovePlayer(float direction) 
    {
        // Inside FixedUpdate, deltaTime is the fixed step: with h 1, speed 5 and a 0.02 s step,
        // the player moves 0.1 units.
        rb.MovePosition(new Vector3(transform.position.x + (direction * speed * Time.deltaTime), transform.position.y, transform.position.z));
    }

    public void Jump()
    {

        // A jump from the ground spends no air jump, so the player gets one ground jump and one
        // air jump before landing.
        if (isGrounded)
        {
            rb.AddForce(new Vector3(0, jumpForce, 0), ForceMode.Impulse);
            return;
        }
        else if (doubleJumps >= 1)
        {
            rb.AddForce(new Vector3(0, jumpForce, 0), ForceMode.Impulse);
            doubleJumps -= 1;
            return;
        }

    }

    private void GroundCheck()
    {


        Vector3 down = transform.TransformDirection(Vector3.down);

        // Any collider within groundedDistance below the origin counts as ground.
        if (Physics.Raycast(transform.position, down, groundedDistance))
        {
            isGrounded = true;
            doubleJumps = 1;
        }
        else
        {
            isGrounded = false;
        }
    }
}
