using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using System.Collections.Generic;


namespace Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling
{
	/// <summary>Provides access to handling of Strings-Constant-Values.</summary>
	public interface IStringConstantValueInfo : IConstantValueInfo
	{
		/// <summary>Gets the String-value of the wrapped value.</summary>
		/// <value>The String-value.</value>
		IReadOnlyList<byte> StringValue { get; }
	}
}
