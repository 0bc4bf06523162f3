/*
 * Wraps an offline block as a fail-safe supplement object and exposes a block-extension-changed
 * event whose subscriptions are forwarded to a change helper obtained from the additionals
 * factory. The helper is created on the first subscription and released once the last one is
 * removed, so none is held while nobody listens. The same block is also exposed as its
 * encapsulated block-logic block for callers working through IHasIecplBlock.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	using System;
	using System.Text;

	using Additionals;

	using Common;

	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.Safety.Interface.Extensions;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.Common;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	using EventHandler = System.EventHandler;

	[System.Diagnostics.DebuggerDisplay("{DebugString(),nq}")]
	internal class BlockExtension : FailsafeSupplementObjectBase<IOfflineBlockBase>, IBlockExtension, IHasIecplBlock
	{
		private readonly IOfflineBlockBase m_OfflineBlockBase;
		private readonly IAdditionalsFactory m_AdditionalsFactory;
		private IExtensionChanged m_ExtensionChanged;

		internal BlockExtension(IOfflineBlockBase offlineBlockBase, IAdditionalsFactory additionalsFactory)
			: base(offlineBlockBase)
		{
			m_OfflineBlockBase = offlineBlockBase ?? throw new ArgumentNullException("offlineBlockBase");
			m_AdditionalsFactory = additionalsFactory ?? throw new ArgumentNullException("additionalsFactory");
		}

		public IOfflineBlockBase Block
		{
			get
			{
				CheckForDisposed();
				return m_OfflineBlockBase;
			}
		}

		public event EventHandler BlockExtensionChanged
		{
			add
			{
				// The helper is requested through Block, so the disposal check runs before the
				// factory is asked for one.
				if (m_ExtensionChanged == null)
				{
					m_ExtensionChanged = m_AdditionalsFactory.CreateBlockExtensionsChanged(Block);
				}

				m_ExtensionChanged.BlockExtensionChanged += value;
			}
			remove
			{
				if (m_ExtensionChanged != null)
				{
					m_ExtensionChanged.BlockExtensionChanged -= value;

					// Dropping the helper here means a later subscription asks the factory for a
					// fresh one.
					if (m_ExtensionChanged.NoRegistrationsLeft)
					{
						m_ExtensionChanged = null;
					}
				}
			}
		}

		IBlock IHasIecplBlock.Block
		{
			get
			{
				CheckForDisposed();
				return Block.ExtractEncapsulatedBlock<IBlock>();
			}
		}

		protected override string DebugString()
		{
			StringBuilder result = new StringBuilder();
			result.Append(GetType().GetCompactName());
			result.Append(" Name=" + Name);
			result.Append(" InnerType=" + (m_OfflineBlockBase?.GetType().GetCompactName()));
			result.Append(string.Format(" OID={0}", Id));
			result.Append(string.Format(" Valid={0}", IsValid));

			return result.ToString();
		}
	}
}
