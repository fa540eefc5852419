namespace Synovik.Core.World
{
    /// <summary>
    /// How a chunk lays coins. None: no coins. Custom: the chunk's own positions. The rest: one row
    /// in a lane.
    /// </summary>
    public enum TrackSpawnOptions
    {
        None,
        Custom,
        RandomWithNoObstacles,
        Left,
        Middle,
        Right,
        Random
    }
}
