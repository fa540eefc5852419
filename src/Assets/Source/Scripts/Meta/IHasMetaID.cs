/*
 * Anything exposing a read-only integer InfoID.
 */
namespace Synovik.Meta
{
    public interface IHasMetaID
    {
        int InfoID { get; }
    }
}
