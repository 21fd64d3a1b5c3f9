using Mirror;
using UnityEngine;

/// <summary>
/// Reads input only for the locally owned player and forwards it to movement and throwing.
/// </summary>
public class PlayerInput : NetworkBehaviour
{
    public KeyCode jumpKey = KeyCode.Space;

    PlayerMovement playerMovement;
    PlayerThrow playerThrow;

    // Start is called before the first frame update
    void Start()
    {
        playerMovement = GetComponent<PlayerMovement>();
        playerThrow = GetComponent<PlayerThrow>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLocalPlayer) return;

        // Stored, not applied here; PlayerMovement applies it in FixedUpdate.
        playerMovement.h = Input.GetAxis("Horizontal");

        if (Input.GetKeyDown(jumpKey))
        {
            playerMovement.Jump();
        }
        if (Input.GetMouseButtonDown(0))
        {
            playerThrow.BallInteract();
        }
    }
}
