using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of "Numeric"-Constant-Values.</summary>
	public interface INumericConstantValueInfoInternal : INumericConstantValueInfo
	{
		/// <summary>Gets the "SInt"-value of the wrapped value.</summary>
		/// <value>The SInt-value.</value>
		sbyte SIntValue { get; }
		
		/// <summary>
		/// Gets the "USInt"-value of the wrapped value.
		/// </summary>
		/// <value>The USInt-value.</value>
		byte USIntValue { get; }
		
		/// <summary>Gets the "DInt"-value of the wrapped value.</summary>
		/// <value>"DInt-value".</value>
		int DIntVal { get; }
		
		/// <summary>Gets the "UDInt"-value of the wrapped value.</summary>
		/// <value>"UDInt"-value.</value>
		uint UDintVal { get; }
		
		/// <summary>
		/// Gets the "UInt"-value of the wrapped value.
		/// </summary>
		/// <value>"UInt"-value.</value>
		ushort UIntVal { get; }
		
		/// <summary>Gets the "DInt"-value of the wrapped value.</summary>
		/// <value>"DInt"-value.</value>
		short S7IntVal { get; }
		
		/// <summary>Gets the "Byte"-value of the wrapped value.</summary>
		/// <value>"Byte"-value.</value>
		byte ByteValue { get; }
		
		/// <summary>Gets the "Format specifier"-value of the wrapped value.</summary>
		/// <value>"Format specifier"-value</value>
		Format FormatSpecifier { get; }
		
		/// <summary>Gets a value indicating whether the wrapped value has a "Numeric-Type" prefix.</summary>
		/// <value>The "Has Type Prefix"-value</value>
		bool HasTypePrefix { get; }
	}
}
