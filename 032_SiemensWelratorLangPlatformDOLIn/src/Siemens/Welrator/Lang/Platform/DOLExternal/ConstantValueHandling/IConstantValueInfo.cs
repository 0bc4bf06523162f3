using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling
{
	/// <summary>
	/// A parsed constant value: the text it was parsed from and the data type it was parsed as. The
	/// interfaces of the single kinds (numeric, bool, string, date, pointer ...) extend it.
	/// </summary>
	public interface IConstantValueInfo
	{
		/// <summary>The value as written.</summary>
		string RawString { get; }

		/// <summary>The value as text in the form it is shown in.</summary>
		string ValueString { get; }

		/// <summary>The data type of the value.</summary>
		TypeClass DataType { get; }
	}
}
