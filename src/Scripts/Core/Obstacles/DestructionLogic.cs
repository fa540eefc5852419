/*
 * Flags for what may destroy an obstacle; they combine, e.g. ByRunner | ByBullet = 5.
 */
using System;

namespace Synovik.Core.Props.Obstacles
{
    [Flags]
    public enum DestructionLogic
    {
        None = 0,
        ByRunner = 1,
        ByObstacle = 2,
        ByBullet = 4
    }
}
