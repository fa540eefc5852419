/*
 * Screen-space start and end points of one swipe.
 */
using UnityEngine;

namespace Synovik.Core.Camera
{
    public struct SwipeData
    {
        public Vector2 StartPosition;
        public Vector2 EndPosition;
    }
}
