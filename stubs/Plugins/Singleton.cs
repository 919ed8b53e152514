// Stand-in for the SA.Common.Pattern.Singleton base of the Stan's Assets plug-ins.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>The scene's one, else a new object holding one.</summary>
        public static T Instance
        {
            get
            {
                if (!HasInstance) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }

        public static bool HasInstance
        {
            get
            {
                if (!instance) instance = FindObjectOfType<T>();
                return instance;
            }
        }
    }
}
