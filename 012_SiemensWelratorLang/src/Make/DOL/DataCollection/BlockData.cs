/*
 * Holds a block's ID, class, number, make level, make sequence ID and responsible generator. The
 * values are either passed in together with a core context or read from the block's source data
 * and make data attribute sets. When only values were given, the block object is loaded lazily by
 * ID through the context.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection
{
	sealed class BlockData
	{
		/// <summary>
		/// Leaves every value at its default and sets no core context.
		/// </summary>
		public BlockData ()
		{ }

		public BlockData ( ICoreContext coreContext,
			ObjectId id, BlockClass bt, int number,
			MakeLevel level, int seq,
			CompilableGenerator generator )
		{
			m_CoreContext = coreContext;
			ObjectId = id;
			Number = number;
			// The class is stored as a ushort, and BlockClass casts it back.
			m_BlockType = ( ushort )bt;
			MakeLevel = level;
			MakeSeq = seq;
			Generator = generator;
		}

		public BlockData ( ICoreObject block )
		{
			m_Block = block;
			ObjectId = block.Id;
			var data = block.GetAttributeSet<
				IGeneralBlockSourceData> ();
			Number = data.Number;
			var blockClass = data.BlockType;
			m_BlockType = ( ushort )blockClass;

			var makeData = block.GetAttributeSet<IMakeData> ();
			MakeLevel = makeData.Level;
			// Sequence number and sequence index are combined into one ID.
			MakeSeq = MakeUtilities.MakeSeqID ( makeData.SeqNo, makeData.SeqIndex );
			Generator = CompilableUtils.ParseGenerator ( makeData.ResponsibleClient );
		}

		public BlockClass BlockClass => ( BlockClass )m_BlockType;
		public int Number { get; }
		public MakeLevel MakeLevel { get; }
		public int MakeSeq { get; }
		public CompilableGenerator Generator { get; }

		public ObjectId ObjectId { get; }

		/// <summary>
		/// Cached after the first lookup; an object built from a block never needs the lookup.
		/// </summary>
		public ICoreObject GetBlock () =>
			m_Block ?? ( m_Block = m_CoreContext
				.LookupInstance ( ObjectId ) );

		[ExcludeFromCodeCoverage]
		public override string ToString ()
		{
			string s = BlockClass.AsString () + Number;

			// The name appears only after the block has been loaded, so the text can change once
			// GetBlock has been called.
			if ( m_Block is not null )
			{
				s += " " + m_Block.GetName ();
			}

			s += $" [{ObjectId}]";
			return s;
		}

		private ICoreObject m_Block;
		private readonly ICoreContext m_CoreContext;
		private readonly ushort m_BlockType;
	}
}
