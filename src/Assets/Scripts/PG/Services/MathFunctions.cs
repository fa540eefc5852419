/*
 * Static vector helpers: projecting a point onto a line, extension methods that zero or set y, a
 * view-cone test, and picking a random element from a list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PG.StandardExtensions
{
    public static class MathFunctions
    {
        /// <summary>
        /// Projects onto the infinite line through both points, not the segment, using t =
        /// dot(point - start, line) / |line|²; e.g. start (0,0,0), end (2,0,0), point (5,1,0) gives
        /// t = 2.5 and returns (5,0,0).
        /// </summary>
        public static Vector3 NormalProjectionPointToLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
        {
            Vector3 line = lineEnd - lineStart;
            float sqrLength = Vector3.Dot(line, line);
            // When both points coincide the squared length is 0, and returning lineStart avoids
            // dividing by zero.
            if (sqrLength <= 0f)
                return lineStart;
            return lineStart + line * (Vector3.Dot(point - lineStart, line) / sqrLength);
        }

        public static Vector3 NormalVectorToLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
        {
            // Perpendicular offset from the line to the point; the example above gives (0,1,0).
            return point - NormalProjectionPointToLine(point, lineStart, lineEnd);
        }

        public static Vector3 ResetY(this Vector3 vector) => vector.SetY(0f);

        public static Vector3 SetY(this Vector3 vector, float y)
        {
            vector.y = y;
            return vector;
        }

        public static bool IsLookingAt(this Transform origin, Transform target, float angle)
        {
            // Vector3.Angle is unsigned and in degrees, so this tests a cone of half-angle `angle`
            // around forward, with the boundary itself excluded.
            return Vector3.Angle(origin.forward, target.position - origin.position) < angle;
        }

        public static T Element<T>(this IList<T> list)
        {
            // The int Random.Range excludes its maximum, so the index is 0..Count-1; a null or
            // empty list yields default.
            return list == null || list.Count == 0 ? default : list[Random.Range(0, list.Count)];
        }
    }
}
