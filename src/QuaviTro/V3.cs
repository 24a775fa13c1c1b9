/*
 * Fixed axis and constant vectors matching Unity's convention of +x right, +y up and +z forward.
 * Being static readonly, the fields cannot be reassigned.
 */
using UnityEngine;

namespace QuaviTro
{
    public static class V3
    {
        public static readonly Vector3 Forward = new Vector3(0, 0, 1);
        public static readonly Vector3 Back = new Vector3(0, 0, -1);
        public static readonly Vector3 Up = new Vector3(0, 1, 0);
        public static readonly Vector3 Down = new Vector3(0, -1, 0);
        public static readonly Vector3 Left = new Vector3(-1, 0, 0);
        public static readonly Vector3 Right = new Vector3(1, 0, 0);
        public static readonly Vector3 One = new Vector3(1, 1, 1);
        public static readonly Vector3 Zero = new Vector3(0, 0, 0);
    }
}
