/*
 * Acts as the clipboard hook for a safety offline block. Each copy, cut and drag request first
 * runs the inherited relevance check on the current block wrapper. If the check fails, copy and
 * cut do nothing and drag, CanCut and CanCopy report no action. For a relevant block, copy and cut
 * may first attach linked coded blocks to the formatter cache, then pass the request on to the
 * block's core object acting as clipboard source. The wrapper and that clipboard source form a
 * pair and are replaced together when CoreObject is set.
 */
using System;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Common.Programming;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.Hook
{
	internal sealed class SafetyBlockServiceHook : ProgrammingLogic, IClipboardSource, IBusinessLogicObject
	{
		private IOfflineBlockBase m_OfflineBlock;
		private IClipboardSource m_ClipboardSource;

		public SafetyBlockServiceHook(
			IOfflineBlockBase block,
			IFailsafeObjectFactory failsafeObjectFactory, 
			Interface.IFailsafeDevSetting failsafeDevSetting,
			IPlainCodedLinkLogic plainCodedLinkLogic, 
			ICodedCorrectionLinkLogic codedCorrectionLinkLogic) :
			base(failsafeObjectFactory, failsafeDevSetting, plainCodedLinkLogic, codedCorrectionLinkLogic)
		{
			m_OfflineBlock = block;
			// The clipboard source is the encapsulated core object itself, cast to
			// IClipboardSource. The cast throws if that object does not implement the interface.
			m_ClipboardSource = ((IClipboardSource)block.ExtractEncapsulatedCoreObject());
		}

		private IOfflineBlockBase OfflineBlockBase
		{
			get
			{
				if (m_OfflineBlock == null)
				{
					return null;
				}

				if (m_OfflineBlock.IsValid)
				{
					return m_OfflineBlock;
				}

				// For a stale wrapper, CoreObject still reads the core object through the old
				// wrapper and a new wrapper is built from it. The new wrapper is cached, so later
				// reads skip this step. The getter returns null when no wrapper exists or the
				// rebuild fails.
				if (!m_OfflineBlock.IsValid && FailsafeObjectFactory.TryCreate(CoreObject, out IOfflineBlockBase newBlock))
				{
					m_OfflineBlock = newBlock;
					return m_OfflineBlock;
				}

				return null;
			}
		}

		public ICoreObject CoreObject
		{
			get => m_OfflineBlock.ExtractEncapsulatedCoreObject();
			set
			{
				// Setting the core object re-wraps it as an IFBlock and swaps the clipboard source
				// at the same moment, so the two never refer to different objects.
				m_OfflineBlock = FailsafeObjectFactory.Create<IFBlock>(value);
				m_ClipboardSource = (IClipboardSource)value;
			}
		}

		public object GetService(Type serviceType)
		{
			// Returns this only for the two listed service types, and only when this instance
			// implements the requested type. Any other type yields null.
			return (serviceType == typeof(IClipboardSource) || serviceType == typeof(ICanDeleteHook))
					&& serviceType.IsInstanceOfType(this)
				? this
				: null;
		}

		public void ProvideCopyData(IFormatterCache formatterCache, bool byRef)
		{
			if (!IsRelevantBlock(OfflineBlockBase))
			{
				return;
			}

			// Every read of OfflineBlockBase repeats the validity check, so the relevance check
			// and the attach step each get the current, possibly rebuilt, wrapper.
			if (CheckForAttachedBlocks(OfflineBlockBase))
			{
				AttachCodedBlock(formatterCache, OfflineBlockBase);
			}

			m_ClipboardSource.ProvideCopyData(formatterCache, byRef);
		}

		public void ProvideCutData(IFormatterCache formatterCache, bool byRef)
		{
			if (!IsRelevantBlock(OfflineBlockBase))
			{
				return;
			}

			if (CheckForAttachedBlocks(OfflineBlockBase))
			{
				AttachCodedBlock(formatterCache, OfflineBlockBase);
			}

			m_ClipboardSource.ProvideCutData(formatterCache, byRef);
		}

		public System.Windows.Forms.DragDropEffects DoBeginDrag(IFormatterCache formatterCache)
		{
			if (!IsRelevantBlock(OfflineBlockBase))
			{
				return System.Windows.Forms.DragDropEffects.None;
			}

			return m_ClipboardSource.DoBeginDrag(formatterCache);
		}

		public bool CanCut => IsRelevantBlock(OfflineBlockBase) && m_ClipboardSource.CanCut;

		public bool CanCopy => IsRelevantBlock(OfflineBlockBase) && m_ClipboardSource.CanCopy;
	}
}
