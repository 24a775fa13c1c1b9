/*
 * Base for MonoBehaviours reached through the static S. Each Awake overwrites S with the newest
 * instance, and OnDestroy clears S only if it still refers to that instance.
 */
using UnityEngine;

namespace QuaviTro
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T S { get; private set; }


        public virtual void Awake()
        {
            S = this as T;
        }


        public virtual void OnDestroy()
        {
            if (S == this as T)
            {
                S = null;
            }
        }
    }
}
