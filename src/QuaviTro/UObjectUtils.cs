/*
 * Returns an object's name, or the string null, using Unity's overloaded null check so destroyed
 * objects also give null.
 */
using UnityEngine;

namespace QuaviTro
{
    public static class UObjectUtils
    {
        private const string NullStr = "null";
        
        
        public static string SafeName(GameObject o)
        {
            if (o == null) { return NullStr; }
            return o.name;
        }
        
        
        public static string SafeName(Object o)
        {
            if (o == null) { return NullStr; }
            return o.name;
        }
    }
}
