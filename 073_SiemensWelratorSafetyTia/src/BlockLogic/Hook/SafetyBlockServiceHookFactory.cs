/*
 * Supplies business-logic hooks for core objects and also acts as the delete and copy hook for
 * them. Objects that wrap as offline safety blocks get a SafetyBlockServiceHook, and every other
 * object gets the default clipboard hook. The delete check refuses deletion of blocks in the
 * standard safety system folder and logs feedback. The copy check refuses know-how-protected plus
 * blocks that reference instance data blocks. For copies into the safety domain, it collects the
 * coded blocks linked to the source and records them in CopyProcessBlockStorage. OnPostAttach must
 * register the services before the property getters can resolve them.
 */
using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interfaces;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.Hook
{
	/// <summary>
	/// This provider returns specific hooks for Safety blocks if available or falls back to default
	/// hooks for all other objects.
	/// </summary>
	internal class SafetyBlockServiceHookFactory :
		AbstractDlc, 
		IBusinessLogicObjectFactory,
		ICanDeleteHook,
		ICoreHook,
		ICanCopyHook
	{
		#region Properties

		/// <summary>
		/// Resolved again on each read from the registrations made in OnPostAttach.
		/// </summary>
		private IFeedbackService FeedbackService
		{
			get { return Resolve<IFeedbackService>(); }
		}

		private IClassifier Classifier
		{
			get { return Resolve<IClassifier>(); }
		}

		/// <summary>
		/// Each read asks the common factory again rather than caching, so every created hook
		/// receives the objects from its own call.
		/// </summary>
		private Interface.FOM.IPlainCodedLinkLogic PlainCodedLinkLogic
		{
			get { return Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic(); }
		}

		private Interface.FOM.ICodedCorrectionLinkLogic CodedCorrectionLinkLogic
		{
			get { return Resolve<IInterfaceCommonFactory>().CreateCodedCorrectionLinkLogic(); }
		}
		#endregion

		private SafetyBlockServiceHookFactory()
		{
		}
		protected override void OnPostAttach()
		{
			Register<IFeedbackService>(Interface.Dlcs.FeedbackService);
			Register<IFailsafeDevSetting>(Interface.Dlcs.DevSettingDispatch);
			Register<IClassifier>(Interface.Dlcs.FailsafeClassifierService);
		}

		/// <summary>
		/// Every core object gets a hook. Any object that wraps as an IOfflineBlockBase gets the
		/// safety hook, and anything else, including objects that are not blocks, falls back to the
		/// default hook.
		/// </summary>
		public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
		{
			if (FailsafeObjectFactory.TryCreate(coreObject, out IOfflineBlockBase plainBlock))
			{
				return new SafetyBlockServiceHook(plainBlock,
					FailsafeObjectFactory,
					Resolve<IFailsafeDevSetting>(),
					PlainCodedLinkLogic,
					CodedCorrectionLinkLogic);
			}

			return new SafetyDefaultClipboardServiceHook(coreObject,
				FailsafeObjectFactory,
				Resolve<IFailsafeDevSetting>(),
				PlainCodedLinkLogic,
				CodedCorrectionLinkLogic);
		}

		/// <inheritdoc />
		bool ICanDeleteHook.OnCanDelete(ICoreObject objectToDelete, IDeleteContext deleteContext)
		{
			if (objectToDelete == null)
			{
				throw new ArgumentNullException(nameof(objectToDelete));
			}

			// Allowed unless the object is an IFBlock in the standard safety system folder that is
			// not already being deleted and the developer override is off.
			if (CanBeDeleted(objectToDelete))
			{
				return true;
			}

			SendOnDeleteUserFeedback(deleteContext);
			return false;
		}

		public bool OnCanCopy(Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
		{
			if (sourceObject == null)
			{
				throw new ArgumentNullException(nameof(sourceObject));
			}

			if (targetObject == null)
			{
				throw new ArgumentNullException(nameof(targetObject));
			}

			if (copyContext == null)
			{
				throw new ArgumentNullException(nameof(copyContext));
			}

			// The developer setting skips the check. Otherwise a source that is a
			// know-how-protected plus code block with instance data block references blocks the
			// copy.
			if (!Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.AllowCopyPasteOfkHPBlockWithIdbs)
				&& CheckIfPasteOfKhpBlocksWithIdbs(sourceObject))
			{
				return false;
			}

			// A query from a UI update command empties the stored blocks and allows the copy
			// without collecting anything.
			if (copyContext.IsCalledFromUpdateUICommand())
			{
				CopyProcessBlockStorage.Instance.Clear();
				return true;
			}

			// Collection runs only when the target's target lies in the safety domain and the
			// source wraps as an IFBlock with an always-copy link to a coded block. The collected
			// blocks are stored under sourceObject, and GeBlocksToCopy later filters by it.
			if (Classifier.IsInDomain(targetObject.GetTarget()) == ClassifierResult.InSafetyDomain
				&& TryGetFBlocksForCopyProcess(sourceObject, out IFBlock fBlock))
			{
				var copyCollector = new CodedCopyCollectorFactory(PlainCodedLinkLogic, copyContext, FailsafeObjectFactory, CodedCorrectionLinkLogic)
					.CreateCopyCollector(fBlock);

				var blocks = copyCollector.CollectBlocksToCopy();
				CopyProcessBlockStorage.Instance.AddCodedBlocks(blocks, sourceObject);
			}

			// Returns true in every other case, including when nothing was collected.
			return true;
		}

		private bool CheckIfPasteOfKhpBlocksWithIdbs(ICoreObject sourceObject)
		{
			return FailsafeObjectFactory.TryCreate(sourceObject, out IFCodeBlock fCodeBlock)
					&& IsFKhpBlockUsingIdbReferences(fCodeBlock);
		}

		private bool IsFKhpBlockUsingIdbReferences(IFObject fObject)
		{
			if (fObject is IFCodeBlock fCodeBlock
				&& fCodeBlock.OriginateFromSystemLibrary == false
				&& IsFKhpCodeBlock(fCodeBlock))
			{
				// Instance data blocks are gathered from the valid instance references. The list
				// is used only to test whether it has any entries.
				var idbs = fCodeBlock.UsedReferences(BlockReferenceType.Instance, false).OfType<IFDataBlockReference>().Where(t => t.HasDataBlock && t.DataBlock is IFInstanceDataBlock).Select(t => (IFInstanceDataBlock)t.DataBlock).ToList();
				// Invalid block references count too, so a stale reference to an instance data
				// block still blocks the copy.
				if (idbs.Any() || fCodeBlock.InvalidBlockReferences.OfType<IFDataBlockReference>().Any(t => t.HasDataBlock && t.DataBlock is IFInstanceDataBlock))
				{
					return true;
				}
			}
			return false;
		}

		private bool IsFKhpCodeBlock(IFCodeBlock fCodeBlock)
		{
			// All three conditions must hold; a block without an extension is never treated as
			// protected.
			return fCodeBlock.IsPlusBlock &&
				   fCodeBlock.HasBlockExtension &&
				   fCodeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected;
		}

		private bool TryGetFBlocksForCopyProcess(ICoreObject sourceObject, out IFBlock sourcePlainBlock)
		{
			sourcePlainBlock = null;
			return FailsafeObjectFactory.TryCreate(sourceObject, out sourcePlainBlock)
					&& PlainCodedLinkLogic.HasAlwaysCopyLinkToCodedBlock(sourcePlainBlock);
		}

		private void SendOnDeleteUserFeedback(IDeleteContext deleteContext)
		{
			// Checks from a UI update command return false without logging anything.
			if (deleteContext.IsCalledFromUpdateUICommand())
			{
				return;
			}

			FeedbackService.DefaultContext.Log("FeedbackSafetyTia", "S7FGS_ERR_NO_CODED_DELETE", DisplayStrategy.InspectorWindow, null);
		}

		private bool CanBeDeleted(ICoreObject objectToDelete)
		{
			// For example, with the override off, an IFBlock in that folder returns false. The
			// same block already being deleted, or an object that does not wrap as an IFBlock,
			// returns true.
			return Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.AllowDeleteOfCodedBlocks)
				   || objectToDelete.IsDeleted
				   || objectToDelete.IsDeleting
				   || objectToDelete.GetTarget().IsDeleted
				   || objectToDelete.GetTarget().IsDeleting
				   || !FailsafeObjectFactory.TryCreate(objectToDelete, out IFBlock offlineBlock)
				   || !offlineBlock.Folder.IsOfType(FailsafeProgramFolderType.SystemFolderStandardAfety);
		}
	}
}
