/*
 * Puts the object back at the origin once it falls to y -20 or below.
 */
using UnityEngine;

public class resetplayer : MonoBehaviour
{
    void Update()
    {
        if (transform.position.y <= -20)
        {
            transform.position = Vector3.zero;
        }
    }
}
