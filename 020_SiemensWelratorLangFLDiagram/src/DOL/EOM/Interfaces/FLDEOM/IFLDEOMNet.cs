/*
 * Contract of an FLD net in EOM form: it reports whether it is empty, moves its XML to and from
 * the compile unit, opens an exchange with WriteEOM and takes a filled exchange back through
 * WriteFLD.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM
{
	/// <summary>
	/// Result of TryWriteXmlToCompileUnit: a success flag alongside the language event messages.
	/// </summary>
	internal interface IWriteXmlToCompileUnitResult
	{
		bool Success { get; }
		IEnumerable<LanguageEventArgs> ErrorMessages { get; }
	}

	internal interface IFLDEOMNet
	{
		bool IsEmpty();
		IWriteXmlToCompileUnitResult TryWriteXmlToCompileUnit();
		bool TryReadXmlFromCompileUnit();
		IExchangeFLDContentEOM WriteEOM(SWImportOptions opnsImportOptions);
		bool WriteFLD(IExchangeFLDContentEOM eomExchange);
	}
}
