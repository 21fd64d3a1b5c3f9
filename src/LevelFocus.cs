/*
 * Tracks player objects for a Cinemachine target group so the camera frames all of them.
 * GetPlayers rebuilds the list from objects tagged Player, while AddPlayer and RemovePlayer change
 * one member at a time.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class LevelFocus : MonoBehaviour
{
    public List<GameObject> players;
    CinemachineTargetGroup targetGroup;

    private void Start()
    {
        targetGroup = GetComponent<CinemachineTargetGroup>();
    }

    public void AddPlayer(GameObject player)
    {
        players.Add(player);
        targetGroup.AddMember(player.transform, 1, 1);
    }

    public void GetPlayers()
    {

        players.Clear();
        var targets = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject g in targets)
        {
            players.Add(g);

            // FindMember returns -1 for a transform that is not in the group, so repeated rescans
            // never add a player twice.
            if (targetGroup.FindMember(g.transform) == -1)
            {
                targetGroup.AddMember(g.transform, 1, 1);
            }
        }
    }

    public void RemovePlayer(GameObject player)
    {
        targetGroup.RemoveMember(player.transform);
    }
}
