/*
 * Represents the coded-logic role of a fail-safe block and links it to its plain counterpart
 * through IPlainCodedLinkLogic. The link is resolved on access and cached; a cached plain block is
 * kept while it stays valid and looked up again otherwise. Protection, lock and library-connection
 * answers come from the linked plain block and are false when there is none.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	using System;

	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	internal class FCodedLogicBlock<T> : FBlockExtension, IFCodedBlock<T>
		where T : class, IFPlainBlock
	{
		private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;

		protected T PlainBlockReference { get; set; }

		public FCodedLogicBlock(FunctionalBlockData functionalBlockData, IPlainCodedLinkLogic plainCodedLinkLogic)
			: base(functionalBlockData)
		{
			if (plainCodedLinkLogic == null)
			{
				throw new ArgumentNullException("plainCodedLinkLogic");
			}

			if (functionalBlockData.FBlockIdentity.Role != BlockMainRole.CodedLogic)
			{
				throw new ArgumentException($"CodedLogic!=functionalBlockData.FBlockIdentity.Role. It is{functionalBlockData.FBlockIdentity.Role.ToString()}");
			}

			m_PlainCodedLinkLogic = plainCodedLinkLogic;
		}

		public T PlainBlock
		{
			get
			{
				CheckForIsValid();

				// Resolving before the null test lets a stale cached link be replaced; callers
				// should check HasPlainBlock first, as the exception tells them.
				ResolvePlainBlock();

				if (PlainBlockReference == null)
				{
					throw new InvalidOperationException("This block has no plain block. Ask HasPlainBlock before accessing this");
				}

				return PlainBlockReference;
			}
		}

		IFPlainBlock IFCodedBlock.PlainBlock => PlainBlock;

		public bool HasPlainBlock
		{
			get
			{
				CheckForIsValid();

				ResolvePlainBlock();

				return PlainBlockReference != null;
			}
		}

		protected virtual void ResolvePlainBlock()
		{
			if (!PlainIsValid())
			{
				if (!m_PlainCodedLinkLogic.TryGetLinkedPlainBlock(FBlock, out var linkedBlock))
				{
					PlainBlockReference = null;
				}
				else
				{
					// A linked extension that is not of type T also leaves the reference null, so
					// HasPlainBlock reports false.
					PlainBlockReference = linkedBlock.FBlockExtension as T;
				}
			}
		}

		protected override bool OnIsUserKnowHowProtected => HasPlainBlock && PlainBlock.IsPlainCodeBlockUserKnowHowProtected;

		protected override bool OnIsPlainBlockTypeLibraryConnected => HasPlainBlock && PlainBlock.IsPlainBlockTypeLibraryConnected;

		protected override bool IsPlainLocked => HasPlainBlock && PlainBlock.FBlock.IsLocked;

		protected bool PlainIsValid()
		{
			return PlainBlockReference != null && PlainBlockReference.IsValid;
		}
	}
}
