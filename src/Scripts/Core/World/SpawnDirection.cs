namespace Synovik.Core.World
{
    /// <summary>
    /// Sides a follow-up chunk can branch to from its parent chunk.
    /// </summary>
    public enum SpawnDirection
    {
        Left,
        Front,
        Right
    }
}
