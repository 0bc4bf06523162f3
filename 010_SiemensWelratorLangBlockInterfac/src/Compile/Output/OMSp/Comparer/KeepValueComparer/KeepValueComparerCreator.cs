/*
 * Builds comparers that all share one cache, one helper and one evaluator, so a struct result
 * cached by one comparer is reused by the next. Each struct comparer is bound to a single parent
 * block's offline metadata. The data block comparer also receives this factory.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Struct;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
	internal class KeepValueComparerCreator : IKeepValueComparerCreator
	{
		private readonly KeepValueCache m_KeepValueCache;

		private readonly IOmsPlusHelper m_OmsPlusHelper;

		/// <summary>
		/// One evaluator per factory, shared by every comparer it creates.
		/// </summary>
		private readonly IKeepValueEvaluator m_KeepValueEvaluator = new KeepValueEvaluator();

		public KeepValueComparerCreator(KeepValueCache keepValueCache, IOmsPlusHelper omsPlusHelper)
		{
			m_KeepValueCache = keepValueCache ?? throw new ArgumentNullException(nameof(keepValueCache));
			m_OmsPlusHelper = omsPlusHelper ?? throw new ArgumentNullException(nameof(omsPlusHelper));
		}

		public StructTypeInfoComparer CreateStructTypeInfoComparer(OfflineBlockMetadata parentBlock)
		{
			if (parentBlock == null)
			{
				throw new ArgumentNullException(nameof(parentBlock));
			}
			return new StructTypeInfoComparer(m_KeepValueEvaluator, m_OmsPlusHelper, m_KeepValueCache, parentBlock);
		}

		public DataBlockTypeInfoComparer CreateDataBlockTypeInfoComparer()
		{
			return new DataBlockTypeInfoComparer(m_KeepValueEvaluator, m_OmsPlusHelper, this, m_KeepValueCache);
		}
	}
}
