/*
 * Read helpers for ISerializable constructors that return a caller's default when an entry is
 * missing, instead of letting SerializationInfo throw for an unknown name. Each read first scans
 * all entries by exact name, so it costs one pass over the info.
 */
using System.Runtime.Serialization;

namespace PG.StandardExtensions
{
    public static class SerializationInfoExtensions
    {
        public static T GetValue<T>(this SerializationInfo info, string name, T defaultValue)
        {
            // The value is converted to typeof(T) and then cast, so a stored value that cannot
            // convert to T still throws.
            return info.HasValue(name) ? (T) info.GetValue(name, typeof(T)) : defaultValue;
        }

        public static int GetInt32(this SerializationInfo info, string name, int defaultValue)
        {
            return info.HasValue(name) ? info.GetInt32(name) : defaultValue;
        }

        public static long GetInt64(this SerializationInfo info, string name, long defaultValue)
        {
            return info.HasValue(name) ? info.GetInt64(name) : defaultValue;
        }

        public static bool GetBoolean(this SerializationInfo info, string name, bool defaultValue)
        {
            return info.HasValue(name) ? info.GetBoolean(name) : defaultValue;
        }

        /// <summary>
        /// Does a linear, case-sensitive comparison of each entry's name.
        /// </summary>
        private static bool HasValue(this SerializationInfo info, string name)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name)
                    return true;
            }

            return false;
        }
    }
}
