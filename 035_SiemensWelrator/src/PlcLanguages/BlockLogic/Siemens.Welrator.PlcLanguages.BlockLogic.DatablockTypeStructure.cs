/*
 * Pairs a data block's DatablockType with the BlockId of the block it is typed on, as a value
 * compared on both parts. The IIECPLObject constructors build the BlockId from the object, and the
 * one-argument constructor also takes the DatablockType from the object's Blocktype through
 * ToDatablockType. Equality, hashing and both operators read the id through the OfType getter, so
 * a missing id compares as the Unknown one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

[PublicUse]
public struct DatablockTypeStructure : IEquatable<DatablockTypeStructure>
{
	private BlockId m_OfType;

	public DatablockType Type { get; set; }

	public BlockId OfType
	{
		get
		{
			// A null id, as in a default struct or one given null, is replaced by an Unknown id
			// numbered 0 and kept in the field, so Equals and GetHashCode never call a method on
			// null.
			if (m_OfType == null)
			{
				m_OfType = new BlockId(BlockClass.Unknown, 0, string.Empty);
			}
			return m_OfType;
		}
		set
		{
			m_OfType = value;
		}
	}

	public DatablockTypeStructure(BlockId ofType, DatablockType type)
	{
		Type = type;
		m_OfType = ofType;
	}

	public DatablockTypeStructure(IIECPLObject ofType, DatablockType type)
	{
		Type = type;
		m_OfType = new BlockId(ofType);
	}

	/// <summary>
	/// Throws NullReferenceException when ofType is null, and ArgumentOutOfRangeException when its
	/// block class has no data block type.
	/// </summary>
	public DatablockTypeStructure(IIECPLObject ofType)
		: this(ofType, ToDatablockType(ofType.Blocktype))
	{
	}

	public bool Equals(DatablockTypeStructure other)
	{
		if (Type == other.Type)
		{
			return OfType.Equals(other.OfType);
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		return obj is DatablockTypeStructure && Equals((DatablockTypeStructure)obj);
	}

	public override int GetHashCode()
	{
		// With a Type whose value is 2, the hash is 794 XOR the hash of the id.
		return ((int)Type * 397) ^ OfType.GetHashCode();
	}

	public static bool operator ==(DatablockTypeStructure left, DatablockTypeStructure right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(DatablockTypeStructure left, DatablockTypeStructure right)
	{
		return !left.Equals(right);
	}

	public static DatablockType ToDatablockType(BlockClass blockClass)
	{
		// Only these six classes map, and Standard maps to Shared; any other class, Unknown
		// included, throws ArgumentOutOfRangeException.
		return blockClass switch
		{
			BlockClass.SDT => DatablockType.Sdt, 
			BlockClass.Standard => DatablockType.Shared, 
			BlockClass.Instance => DatablockType.Instance, 
			BlockClass.BrivobexFunction => DatablockType.BrivobexFunction, 
			BlockClass.BrivobexFunctionBlock => DatablockType.BrivobexFunctionBlock, 
			BlockClass.ParamDB => DatablockType.ParamDB, 
			_ => throw new ArgumentOutOfRangeException("blockClass"), 
		};
	}
}
