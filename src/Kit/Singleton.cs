using UnityEngine;

namespace Kit
{
    /// <summary>
    /// One component of type T per scene: Instance finds it, or makes a GameObject holding one.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers this component as the instance, then runs GameSetup.
        /// </summary>
        protected virtual void Awake()
        {
            instance = (T) this;
            GameSetup();
        }

        protected virtual void GameSetup()
        {
        }

        protected virtual void OnApplicationQuit()
        {
        }
    }
}
