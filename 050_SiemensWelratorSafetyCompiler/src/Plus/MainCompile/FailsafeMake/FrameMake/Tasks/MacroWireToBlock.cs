using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Wires a macro parameter to a named parameter of a given block.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
    [XmlInclude(typeof(MacroContainerBasedIndexArrayWireToBlock))]
	public class MacroWireToBlock : MacroWireBase
	{
		[XmlAttribute("block")]
		public string BlockName
        {
			get { return Block.ToString(); }
			// Parsed on load; an unknown block name fails during deserialisation.
			set { Block = DslEnumUtil.Parse<Block>(value); }
        }

		[XmlAttribute("blockParameter")]
		public string BlockParameter { get; set; }

		/// <summary>
		/// Settable from inside the assembly, unlike most other parsed Block properties.
		/// </summary>
		internal Block Block { get; set; }

		/// <summary>
		/// Implementation of the <see cref="BaseInstruction.Accept"/> method.
		/// </summary>
		/// <param name="visitor">The visitor to call.</param>
		/// <exception cref="ArgumentNullException"/>
		public override void Accept(IDslVisitor visitor)
		{
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}
			visitor.Visit(this);
		}

		/// <summary>
		/// Implementation of the <see cref="IDslInstruction.DebugString"/> method.
		/// </summary>
		/// <returns>Returns the debug string with MacroWireToBlock specific information.</returns>
		protected override string DebugString()
		{
			return string.Format("{0} Block={1} Param={2}", base.DebugString(), Block, BlockParameter);
		}
	}
}
