/*
 * Marker attribute for serialized fields; it carries no data or logic of its own.
 */
using UnityEngine;

namespace PG.EditorExtensions
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
        public ReadOnlyAttribute()
        {
        }
    }
}
