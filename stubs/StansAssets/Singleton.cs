// Stand-in for Stan's Assets common (SA.Common.Pattern.Singleton): a component made once on its own kept GameObject. Not the real library.
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>
    /// Instance returns the live component: the one already in the scene if there is one, else a
    /// new one on a new GameObject kept with DontDestroyOnLoad. It is made again once destroyed.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                Object current = _instance;
                if (current == null)
                {
                    _instance = FindObjectOfType<T>();
                    current = _instance;
                    if (current == null)
                    {
                        var holder = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(holder);
                        _instance = holder.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
