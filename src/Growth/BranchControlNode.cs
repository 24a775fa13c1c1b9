/*
 * Plain value type pairing a Unity position with a rotation.
 */
using UnityEngine;

namespace Growth
{
    public struct BranchControlNode
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }
}
