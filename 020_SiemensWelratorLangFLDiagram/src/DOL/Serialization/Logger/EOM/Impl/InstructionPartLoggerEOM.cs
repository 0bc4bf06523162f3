/*
 * Writes an instruction part as indented text when ILogContentEOM.Log is called. The layout
 * matches the call part logger. An "InstructionPart:" header goes at the given level. Part data,
 * instruction data and template types go one level below it. The instruction ident and the
 * instruction ident data go two levels below, under their own sub-headings. The ident lookup uses
 * InstructionData.InstructionIdentRefId together with the ident manager and compile unit ref id
 * from the owning NetLoggerEOM.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl
{
	internal class InstructionPartLoggerEOM : InstructionPartBaseEOM, ILogContentEOM
	{
		public InstructionPartLoggerEOM(NetBaseEOM netBase, Func<IExchangeInstructionPartEOM> createInstructionPartExchangeToDecorate)
			: base(netBase, createInstructionPartExchangeToDecorate)
		{
		}

		private bool GetIdentInfo(StreamWriter stream, uint printingLevel)
		{
			// The cast requires the owning net to be a NetLoggerEOM; any other net type throws
			// InvalidCastException.
			NetLoggerEOM netLogger = (NetLoggerEOM)this.NetBase;
			return CommonLogHelperFLD.LogIdentInfo(stream, netLogger.IdentManager, this.InstructionData.InstructionIdentRefId, netLogger.CompileUnitRefId, this.PartData.UId, printingLevel);
		}

		private static string GetPreambleForLevel(uint level)
		{
			return CommonLogHelperFLD.GetPreambleForLevel(level);
		}

		private bool GetIdentDataInfo(StreamWriter stream, uint printingLevel)
		{
			return CommonLogHelperFLD.LogIdentDataInfo(stream, this.InstructionIdentData, printingLevel);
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
			// For example, printingLevel 2 puts the sub-headings at level 3 and the ident details
			// below them at level 4.
			string preamble = GetPreambleForLevel(printingLevel + 1);

			stream.Write(GetPreambleForLevel(printingLevel) + "InstructionPart:");
			// Uses & rather than && so that every section is written even when an earlier one
			// returns false.
			retVal = retVal &
					 CommonLogHelperFLD.LogPartData(stream, this.PartData, printingLevel + 1) &
					 CommonLogHelperFLD.LogInstructionPartData(stream, this.InstructionData, printingLevel + 1) &
					 this.LogTemplateTypeContainerEOMInfo(stream, printingLevel + 1);

			stream.WriteLine(preamble + "Instruction ident: ");
			retVal = retVal & GetIdentInfo(stream, printingLevel + 2);

			// Ident data comes from InstructionIdentData, which is separate from the
			// InstructionData passed to LogInstructionPartData above.
			stream.WriteLine(preamble + "Instruction IdentData: ");
			retVal = retVal & GetIdentDataInfo(stream, printingLevel + 2);
			return retVal;
		}
	}
}
