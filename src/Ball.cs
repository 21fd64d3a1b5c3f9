/*
 * Runs the ball on the server and replays its changes on every client. Each physics step the
 * server wraps the ball across the screen edges through RpcTeleport. A smash from PlayerThrow's
 * command reaches BallVelocity, which sets the new force and sends position and velocity so that
 * every client continues from the server's state.
 */
using UnityEngine;
using Mirror;


public class Ball : NetworkBehaviour
{
    [SyncVar] public float currentForce = 10;

    NetworkTransform netTransform;
    Rigidbody rb;

    [HideInInspector] public Vector3 screenPos;

    void Start()
    {
        netTransform = GetComponent<NetworkTransform>();
        rb = GetComponent<Rigidbody>();

    }

    public void FixedUpdate()
    {
        if (!isServer) return;

        OutOffScreen();

        Debug.Log(Mathf.Sqrt(rb.velocity.x * rb.velocity.x + rb.velocity.y * rb.velocity.y));
    }
    [Server]
    void OutOffScreen()
    {
        // Screen coordinates are in pixels, and z keeps the depth from the camera, so
        // ScreenToWorldPoint below maps back onto the ball's own depth.
        screenPos = Camera.main.WorldToScreenPoint(transform.position);

        // Left and Right
        if (screenPos.x < 0)
        {
            // Leaving past the left edge places the ball 5 pixels inside the right edge, for
            // example at x 1915 on a 1920-wide screen; the other three edges mirror this.
            var newScreenPos = new Vector3(Screen.width - 5, screenPos.y, screenPos.z);
            var dest = Camera.main.ScreenToWorldPoint(newScreenPos);
            RpcTeleport(dest);
        }

        if (screenPos.x > Screen.width)
        {

            var newScreenPos = new Vector3(5, screenPos.y, screenPos.z);
            var dest = Camera.main.ScreenToWorldPoint(newScreenPos);
            RpcTeleport(dest);
        }
        // Top and Bottom
        if (screenPos.y > Screen.height)
        {
            var newScreenPos = new Vector3(screenPos.x, 5, screenPos.z);
            var dest = Camera.main.ScreenToWorldPoint(newScreenPos);
            RpcTeleport(dest);
        }

        if (screenPos.y < 0)
        {
            var newScreenPos = new Vector3(screenPos.x, Screen.height - 5, screenPos.z);
            var dest = Camera.main.ScreenToWorldPoint(newScreenPos);
            RpcTeleport(dest);
        }
    }

    [Server]
    public void BallVelocity(Vector3 direction, float strenght)
    {
        // Only x and y count toward speed: a velocity of (3, 4, z) gives 5, and a strenght of 10
        // makes the new force 15.
        currentForce = Mathf.Sqrt(rb.velocity.x * rb.velocity.x + rb.velocity.y * rb.velocity.y);
        currentForce += strenght;

        RpcBallSmashed(direction, currentForce, transform.position);
    }

    [ClientRpc]
    public void RpcBallSmashed(Vector3 direction, float strenght, Vector3 ballPosition)
    {
        if (gameObject.active == false) gameObject.SetActive(true);

        transform.position = ballPosition;
        // Negating reverses PlayerThrow's player-minus-cursor direction, so the ball flies toward
        // the cursor.
        rb.velocity = -direction * strenght;
    }

    [ClientRpc]
    void RpcTeleport(Vector3 Destination)
    {
        // z is forced to 0, which keeps the ball on the play plane.
        transform.position = new Vector3(Destination.x, Destination.y, 0);
    }
}
