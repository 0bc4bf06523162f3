/*
 * Holds an immutable bit offset and bit size, both fixed by the constructor and readable through
 * get-only properties.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.LocalStack
{
  internal sealed class ClassicLStackInterfaceAccess
  {
    public ClassicLStackInterfaceAccess(uint absoluteOffsetBits, uint sizeInBits)
    {
      AbsoluteOffsetBits = absoluteOffsetBits;
      SizeInBits = sizeInBits;
    }

    public uint AbsoluteOffsetBits { get; }

    public uint SizeInBits { get; }
  }
}
