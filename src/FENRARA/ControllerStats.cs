/*
 * Per-character speed, rotation, jump and ground-snap tuning values, set in the Inspector.
 */
using UnityEngine;


namespace FENRARA {
    public class ControllerStats : MonoBehaviour
    {
        public float moveSpeed;
        public float runSpeed;
        public float aimSpeed;
        public float rotateSpeed;
        public float jumpForce;
        public float groundSnap;
    }
}
