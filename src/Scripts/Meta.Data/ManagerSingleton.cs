/*
 * Holds one static instance per manager type behind a lock. Instance creates it with the
 * parameterless constructor on first access, unless Load has already installed a deserialized
 * instance.
 */
using System;
using PG.Logger;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class ManagerSingleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Reads the field directly, so checking it never creates an instance.
        /// </summary>
        public static bool IsInstantiated => _instance != null;

        /// <summary>
        /// Replaces any current instance. Derived deserialization constructors call it with this.
        /// </summary>
        protected static void Load(T instance)
        {
            try
            {
                _instance = instance;
            }
            catch (Exception e)
            {
                Log.Write($"Failed to load {typeof(T)}");
                Log.Write(e);
            }
        }

        private static readonly object _lockObject = new object();
    }
}
