namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// Why a tag's symbol is checked again.
	/// </summary>
	public enum ValidationReason
	{
		AddressChanged,
		ConnectionChange,
		ConnectionChanged = ConnectionChange,
		PlcChange,
		SYMBOL_SET_INVALID_CPU,
		SymbolOnDifferentConnection
	}
}
