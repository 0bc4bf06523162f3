namespace Siemens.Welrator.Lang.Blocks
{
  using System;
  using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic;

  /// <summary>
  /// Defines a block id.
  /// </summary>
  [PublicUse]
  public class BlockId : IEquatable<BlockId>
  {
    /// <summary>
    /// Creates an undefined block id.
    /// </summary>
    public static BlockId CreateUndefId()
    {
      // The undefined id has class Undef, number 0 and an empty name. It compares equal to any
      // other undefined id made this way.
      return new BlockId(BlockClass.Undef, 0, string.Empty);
    }

    /// <summary>
    /// Gets the block class.
    /// </summary>
    public BlockClass BlockClass { get; private set; }

    /// <summary>
    /// Gets the block number.
    /// </summary>
    public int Number { get; private set; }

    /// <summary>
    /// Gets the block name.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Creates an new instance.
    /// </summary>
    public BlockId(BlockClass blockClass, int number, string name)
    {
      BlockClass = blockClass;
      Number = number;
      Name = name;
    }

    /// <summary>
    /// Creates an new instance.
    /// </summary>
    public BlockId(BlockId blockId)
    {
      // This copies the three values; the name string is shared, not cloned.
      BlockClass = blockId.BlockClass;
      Number = blockId.Number;
      Name = blockId.Name;
    }

    /// <summary>
    /// Creates an new instance based on an IEC-PL object.
    /// </summary>
    public BlockId(IIECPLObject iecplObject)
    {
      BlockClass = iecplObject.Blocktype;
      // Library blocks are identified as UDTs, so an id built from a library block equals the id
      // of a UDT with the same number and name.
      if (BlockClass == BlockClass.LibraryBlock)
        BlockClass = BlockClass.UDT;
      Number = iecplObject.Number;
      Name = iecplObject.Name;
    }

    /// <summary>
    /// Tests the equality of block ids.
    /// </summary>
    public bool Equals(BlockId other)
    {
      if ((object)other == null)
      {
        return false;
      }

      if (object.ReferenceEquals(this, other))
      {
        return true;
      }

      // Names are compared ordinally and with case, so ids that differ only in name casing are not
      // equal.
      return BlockClass == other.BlockClass && Number == other.Number && Name == other.Name;
    }

    /// <summary>
    /// Tests the equality of block ids.
    /// </summary>
    public override bool Equals(object other)
    {
      return Equals(other as BlockId);
    }

    /// <summary>
    /// Returns the hash code.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = (int)BlockClass;
        hashCode = (hashCode * 397) ^ Number;
        // 397 is an odd prime multiplier that spreads the class and number bits. A null name adds
        // 0.
        hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
        return hashCode;
      }
    }

    /// <summary>
    /// Returns if the block ids are equal.
    /// </summary>
    public static bool operator ==(BlockId left, BlockId right)
    {
      // Object.Equals handles null on either side before it calls the overridden Equals, so two
      // null ids compare equal.
      return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns if the block ids are not equal.
    /// </summary>
    public static bool operator !=(BlockId left, BlockId right)
    {
      return Object.Equals(left, right) == false;
    }
  }
}
