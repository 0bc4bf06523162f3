/*
 * Represents the plain-logic role of a fail-safe block and finds its coded counterpart through
 * IPlainCodedLinkLogic. The coded block is cached and re-resolved whenever the cache is empty or
 * the cached block is no longer valid, so a missing link is looked up again on each access.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	using System;

	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	internal class FPlainLogicBlock<T> : FBlockExtension, IFPlainBlock<T>
		where T : class, IFCodedBlock
	{
		private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
		private T m_CodedBlock;

		public FPlainLogicBlock(FunctionalBlockData functionalBlockData, IPlainCodedLinkLogic plainCodedLinkLogic)
			: base(functionalBlockData)
		{
			if (plainCodedLinkLogic == null)
			{
				throw new ArgumentNullException("plainCodedLinkLogic");
			}

			if (functionalBlockData.FBlockIdentity.Role != BlockMainRole.PlainLogic)
			{
				throw new ArgumentException($"PlainLogic!=functionalBlockData.FBlockIdentity.Role. It is{functionalBlockData.FBlockIdentity.Role.ToString()}");
			}

			m_PlainCodedLinkLogic = plainCodedLinkLogic;
		}

		public T CodedBlock
		{
			get
			{
				CheckForIsValid();

				ResolveCodedBlock();

				if (m_CodedBlock == null)
				{
					throw new InvalidOperationException("This block has no coded. Ask HasCodedBlock before accessing this");
				}

				return m_CodedBlock;
			}
			protected set
			{
				m_CodedBlock = value;
			}
		}

		public void InvalidateLinks()
		{
			// Clearing the cache forces the next CodedBlock or HasCodedBlock access to ask the
			// link logic again, even if the cached block was still valid.
			CodedBlock = default(T);
		}

		public bool HasCodedBlock
		{
			get
			{
				CheckForIsValid();

				ResolveCodedBlock();

				return m_CodedBlock != null;
			}
		}

		IFCodedBlock IFPlainBlock.CodedBlock => CodedBlock;

		protected virtual void ResolveCodedBlock()
		{
			if (!CodedIsValid())
			{
				if (!m_PlainCodedLinkLogic.TryGetLinkedCodedBlock(FBlock, out var linkedBlock))
				{
					CodedBlock = default(T);
				}
				else
				{
					// If the linked extension is not a T, the cast yields null and HasCodedBlock
					// reports false.
					CodedBlock = linkedBlock.FBlockExtension as T;
				}
			}
		}

		protected bool CodedIsValid()
		{
			return m_CodedBlock != null && m_CodedBlock.IsValid;
		}
	}
}
