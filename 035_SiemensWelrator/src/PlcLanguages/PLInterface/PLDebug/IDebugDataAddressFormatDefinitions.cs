namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using System;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugDataAddressFormatDefinitions
	{
		/// <summary>
		/// Get the default format for a specific operand type and range (e.g. variable or address).
		/// </summary>
		/// <param name="operandType"></param>
		/// <param name="operandRange"></param>
		/// <returns></returns>
		Format GetDefaultFormat(TypeClass operandType, OperandRange operandRange = default(OperandRange));

		/// <summary>
		/// Get possible formats for a specific operand type and range (e.g. variable or address).
		/// </summary>
		/// <param name="operandType"></param>
		/// <param name="operandRange"></param>
		/// <returns></returns>
		System.Collections.Generic.IList<Format> GetPossibleFormatList(TypeClass operandType, OperandRange operandRange = default(OperandRange));

		/// <summary>
		/// Get the the default format's parameter for the content style formatting selected by an operand type and range.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		[Obsolete("FromatFlags no longer required, will be removed in V15")]
		FormatFlags GetDefaultFormatFlags(Format format);
	}
}
