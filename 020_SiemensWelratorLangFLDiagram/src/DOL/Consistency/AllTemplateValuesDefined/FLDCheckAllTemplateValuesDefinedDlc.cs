namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.AllTemplateValuesDefined
{
	using System.Collections.Generic;

	using Siemens.Automation.Basics;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache;
	using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Siemens.Welrator.Lang.Model.Blocks;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Consistency;
	using Siemens.Welrator.PlcLanguages.Consistency.Facade;

	/// <summary>
	/// Provides the DLC component for the FLDCheckAllTemplateValuesDefined:
	/// C0022:FLD:0038
	/// </summary>
	internal class FLDCheckAllTemplateValuesDefinedDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
	{
		/// <summary>
		/// Shared by the component identifier text and the logger, so the short id in the message
		/// and in logged entries always match.
		/// </summary>
		private static string m_ComponentShortId = "FLD";

		/// <summary>
		/// An instance field initialised from the static one; it is copied into ComponentIdentifier
		/// by the constructor.
		/// </summary>
		private string m_ComponentIdentifier = $"FLD Check all template values for IInstruction locations have values. (C0022:{m_ComponentShortId}:0038)";

		/// <summary>
		/// Default constructor
		/// </summary>
		public FLDCheckAllTemplateValuesDefinedDlc()
		{
			this.ComponentIdentifier = this.m_ComponentIdentifier;
			this.ComponentShortId = m_ComponentShortId;
		}

		/// <summary>
		/// Each working context gets its own attached instance; a failed Attach throws instead of
		/// returning a half set up clone.
		/// </summary>
		protected override IDlc CloneDlc(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				throw new System.ArgumentNullException(nameof(workingContext));
			}

			var clone = new FLDCheckAllTemplateValuesDefinedDlc();
			if (!((IDlc)clone).Attach(workingContext))
			{
				throw new DlcManagerException("FLDCheckTypeOfConstants.Attach method failed.");
			}

			return clone;
		}

		/// <summary>
		/// Decides whether the DLC can be performed on the splObject
		/// </summary>
		/// <param name="splObject"></param>
		/// <returns></returns>
		private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
		{
			// Passes false as the last argument, unlike the high level test, which passes its own
			// flag set.
			return CheckLanguageAffected.CanDoLowLevel(splObject, service, false);
		}

		/// <summary>
		/// Performs the low level check
		/// </summary>
		/// <param name="splObject">Object to check</param>
		/// <param name="checkConsistencyService">Service to use</param>
		/// <returns>True when there are no errors, else false</returns>
		private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
		{
			// Always reports no errors, so the work is done only in the high level Do.
			return true;
		}

		/// <summary>
		/// Performs the High level checks
		/// </summary>
		/// <param name="splObject">The object that is about to be changed</param>
		/// <param name="repair">True if we should repair, else just check.</param>
		/// <param name="checkConsistencyService">The service used for logging.</param>
		/// <returns>Returns false if errors were found, else true.</returns>
		private bool Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
		{
			#region Pre

			if (splObject == null)
			{
				throw new System.ArgumentNullException(nameof(splObject));
			}

			if (service == null)
			{
				throw new System.ArgumentNullException(nameof(service));
			}

			// Objects this check does not apply to count as passing, so no error and no success
			// entry is logged for them.
			if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, true, false, true))
			{
				return true;
			}

			#endregion

			bool hasNoErrors = true;

			// The logger is created before the early returns below, so a skipped KHP block still
			// leaves a logger behind but never logs success.
			var logger = GetNewFLDCheckAndRepairLogger(service, repair);

			ICodeBlock codeBlock = GetCodeBlock(splObject);
			bool destIsBlockLanguageWhereFLDCompileUnitsCanExist = IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject);

			// KHP blocks older than V13 SP1 are skipped and treated as passing.
			if (IsSmallerV13SP1KHPBlock(splObject))
			{
				return true;
			}

			if (destIsBlockLanguageWhereFLDCompileUnitsCanExist)
			{
				bool needsToBeCompiled = false;
				// When the service, its make information or the lookup is missing, or the lookup
				// fails, the block is treated as not needing compilation.
				if (!service?.MakeInformation?.TryGetNeedsToBeCompiled(codeBlock, out needsToBeCompiled) ?? false)
				{
					needsToBeCompiled = false;
				}

				var checkAllTemplateValuesDefined = new CheckAllTemplateValuesDefined(
					logger,
					repair,
					codeBlock.CompileUnits,
					needsToBeCompiled,
					service.Context);

				// The &= keeps any earlier failure; with a single check it simply takes the
				// result.
				hasNoErrors &= checkAllTemplateValuesDefined.RunCheckOrRepair();
			}

			// Success is logged only when nothing failed; failures are left to the check itself to
			// report.
			if (hasNoErrors)
			{
				logger.ReportSuccess();
			}

			return hasNoErrors;
		}

		/// <summary>
		/// Returns true if the splObject is a KHP block smaller than V13 SP1
		/// </summary>
		/// <param name="splObject">The block</param>
		/// <returns>True if it is a block KHP block smaller than V13 SP1</returns>
		private static bool IsSmallerV13SP1KHPBlock(ISplObjectInfo splObject)
		{
			return CheckLanguageAffected.IsSmallerV13SP1KHPBlock(splObject);
		}

		/// <summary>
		/// Returns a logger
		/// </summary>
		/// <param name="service">The service</param>
		/// <param name="repair">Whether or not to repair</param>
		/// <returns>A logger</returns>
		private static IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(ICheckConsistencyService service, bool repair)
		{
			return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, m_ComponentShortId);
		}

		/// <summary>
		/// Returns true if splObject is where FLD blocks can be found
		/// </summary>
		/// <param name="splObject">The element to check</param>
		/// <returns>True if splObject is where FLD blocks can be found</returns>
		private static bool IsBlockLanguageWhereFLDCompileUnitsCanExist(ISplObjectInfo splObject)
		{
			return CheckLanguageAffected.IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject);
		}

		/// <summary>
		/// Returns the parent block of splObject if splObject is not a block, else splObject
		/// </summary>
		/// <param name="splObject">The splObject</param>
		/// <returns>The parent block of splObject if splObject is not a block, else splObject</returns>
		private static ICodeBlock GetCodeBlock(ISplObjectInfo splObject)
		{
			return CheckLanguageAffected.GetCodeBlock(splObject);
		}

		#region ICheckOnTransaction

		/// <summary>
		/// Fixed product id reported to the transaction check framework.
		/// </summary>
		int ICheckOnTransaction.ProductId => 34;

		/// <summary>
		/// Only code block data objects are offered to this check on transactions.
		/// </summary>
		IEnumerable<TypeId> ICheckOnTransaction.SupportedTypes { get { yield return CodeBlockData.TypeId; } }
		bool ICheckOnTransaction.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService) => this.CanDo(splObject, checkConsistencyService);

		/// <summary>
		/// Checks run on transactions never repair.
		/// </summary>
		bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service) => this.Do(splObject, false, service);

		bool ICheckOnTransaction.DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service) => this.DoLowLevel(splObject, service);

		#endregion

		#region ICheckObject

		bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService) => this.CanDo(splObject, checkConsistencyService);

		bool ICheckObject.Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service) => this.Do(splObject, repair, service);

		/// <summary>
		/// The repair flag is dropped because the low level step does nothing.
		/// </summary>
		bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service) => this.DoLowLevel(splObject, service);

		#endregion ICheckObject
	}
}
