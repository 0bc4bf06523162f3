/*
 * Writes the compile entry of the change log: a header carrying the program's overall signature,
 * then one child entry for each block the change-log service reports as outdated.
 * WriteMessageToLog drives the work, taking the header text from GetOverallSignature and the items
 * from GetCompiledBlocks. Both kinds of signature pass through the one BlockSignatureConverter
 * built in the constructor. The header must be logged first, because each item points back to it
 * through ParentEntry.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ChangeHistory;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
	internal class CompileLogFormatter : LogFormatterBase
	{
		/// <summary>
		/// Created once in the constructor and shared by every signature conversion of this
		/// formatter.
		/// </summary>
		private BlockSignatureConverter BlockSignatureConverter
		{
			get;
		}

		public CompileLogFormatter(IUnspecificCpu cpu, IFailsafeObjectFactory failsafeObjectFactory, Automation.CommonServices.PersistentLogging.ILogCreator logCreator, Automation.CommonServices.PersistentLogging.ILogListProvider logListProvider, IFailsafeLogService failsafeLogService, IFailsafeReleaseManagementService releaseManagementService, ISafetyGlobalSettings globalSettings) : base(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
		{
			this.BlockSignatureConverter = new BlockSignatureConverter();
		}

		private string ChecksumConverter(uint signature)
		{
			return this.BlockSignatureConverter.ConvertSignature(signature);
		}

		/// <summary>
		/// An uncompiled program yields the fixed text "0x0000" instead of a converted signature,
		/// so the header is still written.
		/// </summary>
		private string GetOverallSignature()
		{
			if (base.FCpu.FailsafeProgram.Compiled)
			{
				return this.ChecksumConverter(base.FCpu.FailsafeProgram.OverallSignature);
			}
			return "0x0000";
		}

		/// <summary>
		/// Pairs every F-block with every outdated Rid and keeps the pairs whose Rids are equal, in
		/// program order. For example, blocks with Rids 5 and 7 checked against outdated Rids 7 and
		/// 9 yield only the block with Rid 7. An Rid listed twice yields its block twice.
		/// </summary>
		private IEnumerable<IFBlock> GetCompiledBlocks()
		{
			IEnumerable<uint> outdatedBlockRids = base.FLogService.GetService<IChangelogServiceProvider>().GetOutdatedFBlocks(base.FCpu);
			return from t in base.FCpu.FailsafeProgram.GetAllFBlocks().SelectMany((IFBlock fBlock) => outdatedBlockRids, (IFBlock fBlock, uint outdatedBlockRid) => new
			{
				fBlock,
				outdatedBlockRid
			})
			where t.fBlock.Rid == t.outdatedBlockRid
			select t.fBlock;
		}

		protected override void WriteMessageToLog(Automation.CommonServices.PersistentLogging.IWriteableLog log)
		{
			Automation.CommonServices.PersistentLogging.ILogEntry parentEntry = log.Log(base.GetInformationLogEntryData(base.GetResourceBasedText("CompileHeader", Automation.Basics.MultilingualTextFactory.Create(this.GetOverallSignature()), null)));
			foreach (IFBlock current in this.GetCompiledBlocks())
			{
				ICoreObject encapsulatedCoreObject = current.ExtractEncapsulatedCoreObject();
				// Plus blocks are logged with the functional signature from their signature
				// supplement, and all other blocks with their block CRC.
				uint value = current.IsPlusBlock ? current.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value : current.BlockCrc.Crc;
				Automation.Basics.MultilingualText feedbackText = Automation.Basics.MultilingualTextFactory.CreateResourceBased("CompileItems", Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback", new Automation.Basics.MultilingualText[]
				{
					current.Name,
					this.ChecksumConverter(value)
				});
				// Each item is a validation entry placed under the header, and its navigator opens
				// the block's encapsulated core object by Id through the edit command.
				log.Log(new Automation.CommonServices.PersistentLogging.LogEntryData(Automation.CommonServices.FeedbackService.NotificationType.Validation, feedbackText, base.UsernameForFChangeHistory)
				{
					ParentEntry = parentEntry,
					LocationNavigator = new ChangelogCommandLocationNavigator("Application.EditObject", encapsulatedCoreObject.Id)
				});
			}
		}
	}
}
