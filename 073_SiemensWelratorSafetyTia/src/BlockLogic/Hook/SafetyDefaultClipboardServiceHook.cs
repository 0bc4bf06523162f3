/*
 * Serves as the fallback clipboard hook for core objects that did not wrap as offline safety
 * blocks, deciding the outcome from the core object itself on every call. When IsRelevantBlock is
 * true, copy and cut write nothing, drag reports None, and CanCut and CanCopy are false. Otherwise
 * copy and cut first add any always-copy linked coded block, plus that block's correction
 * elements, to the formatter cache as dependents. They then pass the request to the core object as
 * clipboard source.
 */
using System;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using DragDropEffects = System.Windows.Forms.DragDropEffects;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.Hook
{
	internal sealed class SafetyDefaultClipboardServiceHook : IClipboardSource, IBusinessLogicObject
	{
		private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
		private readonly IFailsafeDevSetting m_FailsafeDevSetting;
		private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
		private readonly ICodedCorrectionLinkLogic m_CodedCorrectionLinkLogic;

		public SafetyDefaultClipboardServiceHook(
			ICoreObject block,
			IFailsafeObjectFactory failsafeObjectFactory,
			IFailsafeDevSetting failsafeDevSetting,
			IPlainCodedLinkLogic plainCodedLinkLogic,
			ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
		{
			// The block and the first three dependencies are required. The correction link logic
			// is stored as given.
			CoreObject = block ?? throw new ArgumentNullException(nameof(block));
			m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
			m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
			m_PlainCodedLinkLogic = plainCodedLinkLogic ?? throw new ArgumentNullException(nameof(plainCodedLinkLogic));
			m_CodedCorrectionLinkLogic = codedCorrectionLinkLogic;
		}

		public ICoreObject CoreObject { get; set; }

		public object GetService(Type serviceType)
		{
			return (serviceType == typeof(IClipboardSource) || serviceType == typeof(ICanDeleteHook))
					&& serviceType.IsInstanceOfType(this)
				? this
				: null;
		}

		public void ProvideCopyData(IFormatterCache formatterCache, bool byRef)
		{
			// A true result means the block is held back, so not even the core object's own data
			// is written.
			if (IsRelevantBlock)
			{
				return;
			}

			// The linked blocks enter the same formatter cache before the core object supplies its
			// own data.
			if (CheckForAttachedBlocks())
			{
				AttachCodedAndCorrectionBlocks(formatterCache);
			}

			ClipboardSource.ProvideCopyData(formatterCache, byRef);
		}

		public void ProvideCutData(IFormatterCache formatterCache, bool byRef)
		{
			if (IsRelevantBlock)
			{
				return;
			}

			if (CheckForAttachedBlocks())
			{
				AttachCodedAndCorrectionBlocks(formatterCache);
			}

			ClipboardSource.ProvideCutData(formatterCache, byRef);
		}

		public DragDropEffects DoBeginDrag(IFormatterCache formatterCache)
		{
			return IsRelevantBlock
				? DragDropEffects.None
				: ClipboardSource.DoBeginDrag(formatterCache);
		}

		public bool CanCut => !IsRelevantBlock && ClipboardSource.CanCut;

		public bool CanCopy => !IsRelevantBlock && ClipboardSource.CanCopy;

		/// <summary>
		/// The cast is repeated on each access and throws if CoreObject does not implement
		/// IClipboardSource.
		/// </summary>
		private IClipboardSource ClipboardSource => (IClipboardSource)CoreObject;

		private bool IsRelevantBlock
		{
			get
			{
				// For example, a block in the standard safety system folder gives true while
				// AllowCopyOfCodedBlocks is off and false once it is on. An instance data block
				// matching IsIdbOfFLibBlock gives false in both cases.
				if (m_FailsafeObjectFactory.TryCreate(CoreObject, out IOfflineBlockBase plainBlock))
				{
					if (IsIdbOfFLibBlock(plainBlock))
					{
						return false;
					}

					if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.AllowCopyOfCodedBlocks))
					{
						return plainBlock.Folder.IsOfType(FailsafeProgramFolderType.SystemFolderStandardAfety);
					}
				}

				return false;
			}
		}

		private bool IsIdbOfFLibBlock(IOfflineBlockBase block)
		{
			// All three extension values must match, and a block without an extension never
			// matches.
			return block is IFInstanceDataBlock idb
					&& idb.HasBlockExtension
					&& (idb.FBlockExtension.Origin == BlockOrigin.OB
						   && idb.FBlockExtension.Group == BlockGroup.CommonBlocks
						   && idb.FBlockExtension.Role == BlockMainRole.Fb);
		}


		private bool CheckForAttachedBlocks()
		{
			return m_FailsafeObjectFactory.TryCreate(CoreObject, out IFBlock plainBlock)
					&& m_PlainCodedLinkLogic.HasAlwaysCopyLinkToCodedBlock(plainBlock);
		}

		private void AttachCodedAndCorrectionBlocks(IFormatterCache formatterCache)
		{
			// Repeats the attachment checks and also requires the linked coded block to resolve.
			// If any step fails, nothing is attached.
			if (!m_FailsafeObjectFactory.TryCreate(CoreObject, out IFBlock plainBlock)
				|| !m_PlainCodedLinkLogic.HasAlwaysCopyLinkToCodedBlock(plainBlock)
				|| !m_PlainCodedLinkLogic.TryGetLinkedCodedBlock(plainBlock, out IFBlock sourceCodedBlock))
			{
				return;
			}

			// Attaches only when the cache offers a writable independent formatter; otherwise it
			// returns without adding anything.
			if (formatterCache.GetWritableFormatter(typeof(IIndependentFormatter)) is IIndependentFormatter idFormatter)
			{
				idFormatter.Add((IClipboardFormattable)sourceCodedBlock.ExtractEncapsulatedCoreObject(), ClipboardObjectRoles.Dependent, null);

				// Correction elements are added only when the coded block is a code block with
				// linked correction elements, each one as a dependent.
				if (sourceCodedBlock is IFCodeBlock sourceCodeBlock
					&& m_CodedCorrectionLinkLogic.TryGetLinkedCorrectionElements(sourceCodeBlock, out var correctionElements))
				{
					foreach (var element in correctionElements)
					{
						idFormatter.Add((IClipboardFormattable)element.ExtractEncapsulatedCoreObject(), ClipboardObjectRoles.Dependent, null);
					}
				}
			};
		}
	}
}
