/*
 * Writes a call part as indented text when ILogContentEOM.Log is called. The indent for each line
 * comes from CommonLogHelperFLD.GetPreambleForLevel. The "CallPart:" header goes at the given
 * level. Part data, call-part data and template types go one level deeper. BlockInterfaceInfo
 * ident and CallInfo ident data go two levels deeper, each under a labelled sub-heading. Ident
 * lookup takes the ident manager and compile unit ref id from the owning net, so the part must
 * belong to a NetLoggerEOM.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl
{
	internal class CallPartLoggerEOM : CallPartBaseEOM, ILogContentEOM
	{
		public CallPartLoggerEOM(NetBaseEOM netBase, Func<IExchangeCallPartEOM> createCallPartExchangeToDecorate)
			: base(netBase, createCallPartExchangeToDecorate)
		{
		}

		private bool GetIdentInfo(StreamWriter stream, uint printingLevel)
		{
			// Throws InvalidCastException if this part was created under a net of another type.
			NetLoggerEOM netLogger = (NetLoggerEOM)this.NetBase;
			return CommonLogHelperFLD.LogIdentInfo(stream, netLogger.IdentManager, this.CallPartData.BlockInterfaceInfoIdentRefId, netLogger.CompileUnitRefId, this.PartData.UId, printingLevel);
		}

		private static string GetPreambleForLevel(uint level)
		{
			return CommonLogHelperFLD.GetPreambleForLevel(level);
		}

		private bool GetIdentDataInfo(StreamWriter stream, uint printingLevel)
		{
			return CommonLogHelperFLD.LogIdentDataInfo(stream, this.CallInfoData, printingLevel);
		}

		private bool LogTemplateTypeContainerEOMInfo(StreamWriter stream, uint printingLevel)
		{
			return CommonLogHelperFLD.LogTemplateTypeContainerEOMInfo(stream, this.TemplateTypes, printingLevel);
		}

		bool ILogContentEOM.Log(System.IO.StreamWriter stream, uint printingLevel)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			bool retVal = true;
			// Indent for the sub-headings. For example, printingLevel 0 gives the header at level
			// 0, sub-headings at level 1 and ident details at level 2.
			string preamble = GetPreambleForLevel(printingLevel + 1);

			// Write, not WriteLine, so the header has no line end of its own.
			stream.Write(GetPreambleForLevel(printingLevel) + "CallPart:");
			// The non-short-circuit & makes every section be written even after one reports
			// failure. The result is false if any section failed.
			retVal = retVal &
					 CommonLogHelperFLD.LogPartData(stream, this.PartData, printingLevel + 1) &
					 CommonLogHelperFLD.LogCallPartData(stream, this.CallPartData, printingLevel + 1) &
					 this.LogTemplateTypeContainerEOMInfo(stream, printingLevel + 1);

			stream.WriteLine(preamble + "BlockInterfaceInfo ident: ");
			retVal = retVal & GetIdentInfo(stream, printingLevel + 2);

			stream.WriteLine(preamble + "CallInfo IdentData: ");
			retVal = retVal & GetIdentDataInfo(stream, printingLevel + 2);
			return retVal;
		}
	}
}
