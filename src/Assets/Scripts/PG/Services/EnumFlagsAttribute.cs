/*
 * Empty PropertyAttribute subclass for tagging serialized fields; it stores no data.
 */
using UnityEngine;

namespace PG.EditorExtensions
{
    public class EnumFlagsAttribute : PropertyAttribute
    {
        public EnumFlagsAttribute()
        {
        }
    }
}
