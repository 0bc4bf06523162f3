/*
 * Immutable triple of blob byte sizes compared by value; the constructor takes them in volatile,
 * retain, classic order, unlike the field order.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    internal sealed class BlobSizes
    {
        public readonly uint Classic;
        public readonly uint Retain;
        public readonly uint Volatile;

        public BlobSizes(uint volatileSize, uint retainSize, uint classicSize)
        {
            Volatile = volatileSize;
            Retain = retainSize;
            Classic = classicSize;
        }

        public override bool Equals(object obj)
        {
            BlobSizes other = obj as BlobSizes;
            return other != null && Classic == other.Classic && Retain == other.Retain && Volatile == other.Volatile;
        }

        public override int GetHashCode()
        {
            // XOR of all three sizes, so equal instances hash alike; permuted values collide, e.g.
            // (1,2,0) and (2,1,0).
            return (int)(Classic ^ Retain ^ Volatile);
        }
    }
}
