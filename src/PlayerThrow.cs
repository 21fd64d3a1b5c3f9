/*
 * Handles the local player's smash. On a click, if the cooldown has passed and the ball is within
 * reach, it aims from the cursor, hides its local copy of the ball and asks the server through
 * CmdSmash to launch it. The server then calls Ball.BallVelocity, whose RPC turns the ball back on
 * and moves it on every client.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class PlayerThrow : NetworkBehaviour
{
    bool canTake = true;
    [SerializeField] float takeCooldown = 0.3f;
    [SerializeField] float takeRange = 2f;
    [SerializeField] float smashCooldown = 0.3f;
    bool canSmash = true;
    bool holdingBall;
    Ball ball;
    [SerializeField] GameObject graphicBall;

    Camera camera;
    [SerializeField] float strenght;

    void Start()
    {
        ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<Ball>();
        camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        if (graphicBall == null) Debug.LogError("cant find graphic ball");
    }

    public void BallInteract()
    {
        OnSmashBall();
    }

    [Client]
    void OnSmashBall()
    {
        if (!canSmash) return;

        // The cooldown starts on every click, hit or miss, and blocks further clicks for
        // smashCooldown seconds (0.3 by default).
        StartCoroutine(SmashCooldown(smashCooldown));

        Debug.Log(gameObject + " attacked");
        
        // Reach is measured from 0.5 units above the player's origin: with takeRange 2, the ball
        // must be within 2 units of that point.
        if(Vector3.Distance(transform.position + new Vector3(0, 0.5f, 0), ball.transform.position) <= takeRange) 
        {
            //Throws ball
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, Mathf.Abs(Camera.main.transform.position.z)));
            // This points from the cursor to the player; Ball negates it.
            Vector3 smashDirection = (transform.position - mousePosition).normalized;

            // Ball Disabled 
            ball.gameObject.SetActive(false);

            // The local ball stays hidden until the server's RpcBallSmashed turns it back on.
            CmdSmash(smashDirection, strenght);

            Debug.Log(gameObject + " smashed the ball");
        }
    }

    [Command]
    void CmdSmash(Vector3 direction, float strenght)
    {
        // The strength comes from the server's copy of this component's field.
        ball.BallVelocity(direction.normalized, this.strenght);
    }

    IEnumerator SmashCooldown(float cooldown)
    {
        canSmash = false;
        
        yield return new WaitForSeconds(cooldown);

        canSmash = true;
        yield return true;
    }
}
