// Plain stand-in for Cinemachine, Unity's camera rig: the target group only keeps its members.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineTargetGroup : MonoBehaviour
    {
        public List<Transform> members = new List<Transform>();

        public void AddMember(Transform target, float weight, float radius) => members.Add(target);
        public void RemoveMember(Transform target) => members.Remove(target);
        public int FindMember(Transform target) => members.IndexOf(target);
    }
}
