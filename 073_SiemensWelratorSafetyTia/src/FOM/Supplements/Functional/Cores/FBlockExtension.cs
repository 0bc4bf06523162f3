/*
 * Extends the block wrapper with the fail-safe identity (group, origin, role, name) read from the
 * FunctionalBlockData it is built from, plus know-how-protection and library-connection queries.
 * Those queries are true only for code blocks, and each delegates its block-specific part to a
 * virtual hook, so derived classes can answer from a linked block instead of this one. Identity
 * getters run the disposal check before reading the stored identity.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
	using System.Text;
	using Additionals;
	using PlcLanguages.BlockLogic;

	using Siemens.Welrator.Safety.Interface.Extensions;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	[System.Diagnostics.DebuggerDisplay("{DebugString(),nq}")]
	internal class FBlockExtension : BlockExtension, IFBlockExtension
	{
		protected FunctionalBlockData BlockData { get; }

		internal FBlockExtension(FunctionalBlockData functionalBlockData)
			: base(functionalBlockData?.FBlock, functionalBlockData.AdditionalsFactory)
		{
			if (functionalBlockData == null)
			{
				throw new System.ArgumentNullException("functionalBlockData");
			}

			BlockData = functionalBlockData;
		}

		protected virtual bool OnIsUserKnowHowProtected => FBlock.IsUserKnowHowProtected;

		protected virtual bool IsPlainLocked
		{
			get
			{
				CheckForDisposed();
				return !IecplObjectProtection.IsUnlocked;
			}
		}

		public override string ToString()
		{
			// Produces the base text, a space, then name, role, origin and group joined by
			// underscores.
			return $"{base.ToString()} {BlockName}_{Role}_{Origin}_{Group}";
		}

		public virtual bool IsCoverBlock => false;

		public BlockOrigin Origin
		{
			get
			{
				CheckForDisposed();
				return BlockData.FBlockIdentity.Origin;
			}
		}

		public BlockGroup Group
		{
			get
			{
				CheckForDisposed();
				return BlockData.FBlockIdentity.Group;
			}
		}

		public BlockMainRole Role
		{
			get
			{
				CheckForDisposed();
				return BlockData.FBlockIdentity.Role;
			}
		}

		public BlockName BlockName
		{
			get
			{
				CheckForDisposed();
				return BlockData.FBlockIdentity.BlockName;
			}
		}

		public IFBlock FBlock => (IFBlock)Block;

		public T GetFBlock<T>()
			where T : class, IFBlock
		{
			return (T)FBlock;
		}

		public bool IsPlainCodeBlockUserKnowHowProtected
		{
			get
			{
				CheckForDisposed();
				return FBlock is IFCodeBlock && OnIsUserKnowHowProtected;
			}
		}

		public bool IsPlainCodeBlockUserKnowHowProtectedAndLocked
		{
			get
			{
				CheckForDisposed();
				// Combines the code-block test with the protection and lock hooks, so a derived
				// class overriding either hook changes all three protection queries at once.
				return FBlock is IFCodeBlock && IsPlainCodeBlockUserKnowHowProtected && IsPlainLocked;
			}
		}

		public bool IsPlainCodeBlockUserKnowHowProtectedAndUnLocked
		{
			get
			{
				CheckForDisposed();
				return FBlock is IFCodeBlock && IsPlainCodeBlockUserKnowHowProtected && !IsPlainLocked;
			}
		}

		public bool IsPlainBlockTypeLibraryConnected
		{
			get
			{
				CheckForDisposed();
				return FBlock is IFCodeBlock && OnIsPlainBlockTypeLibraryConnected;
			}
		}

		protected virtual bool OnIsPlainBlockTypeLibraryConnected
		{
			get
			{
				// Within this class the hook is read only after IsPlainBlockTypeLibraryConnected
				// has confirmed that FBlock is a code block, so the cast in GetFBlock holds there.
				return this.GetFBlock<IFCodeBlock>().TypeLibraryConnection.IsConnected;
			}
		}

		private IIecplObjectProtection IecplObjectProtection => FBlock.ObjectProtection;

		protected override string DebugString()
		{
			StringBuilder result = new StringBuilder(base.DebugString());
			result.Append(string.Format(" Identity={0},{1},{2},{3}", Group, Origin, Role, BlockName));
			return result.ToString();
		}
	}
}
