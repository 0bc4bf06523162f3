using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
	/// <summary>
	/// Provide informations for SliceType
	/// 
	/// <remarks>Can be also created in scripting</remarks>
	/// </summary>
	[PublicUse]
	public interface ITypeInfo
	{
		/// <summary>
		/// The &lt;see cref="TypeClass"&gt;Data type&lt;/see&gt;.
		/// </summary>
		TypeClass DataType { get; }

		/// <summary>
		/// The data type number
		/// </summary>
		ushort DataTypeNumber { get; }

		/// <summary>
		/// The user data type name
		/// </summary>
		string UserTypeName { get; }

		/// <summary>
		/// The &lt;see cref="IArrayDim"&gt;Array dimensions&lt;/see&gt;
		/// </summary>
		IArrayDim ArrayDimension { get; }

		/// <summary>
		/// The &lt;see cref="ITypeInfo"&gt;Array type&lt;/see&gt;
		/// </summary>
		ITypeInfo ArrayType { get; }

	}
}
