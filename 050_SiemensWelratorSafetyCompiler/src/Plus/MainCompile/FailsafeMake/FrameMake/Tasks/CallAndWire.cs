using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Creates the call of one block and then runs its children within that block's wiring state.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class CallAndWire : DslInstruction
	{
		[XmlAttribute("name")]
		public string Blockname
		{
			get { return Block.ToString(); }
			// Parsed on load, so an unknown block name fails during deserialisation.
			set { Block = DslEnumUtil.Parse<Block>(value); }
		}

		internal Block Block { get; private set; }

		/// <summary>
		/// Implementation of the <see cref="BaseInstruction.Accept"/> method.
		/// </summary>
		/// <param name="visitor">The visitor to call.</param>
		/// <exception cref="ArgumentNullException"/>
		public override void Accept(IDslVisitor visitor)
		{
			// The visitor is checked here so that a null visitor fails at the node instead of
			// inside the double dispatch.
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}
			visitor.Visit(this);
		}

		/// <summary>
		/// Implementation of the <see cref="IDslInstruction.DebugString"/> method.
		/// </summary>
		/// <returns>Returns the debug string with CallAndWire specific information.</returns>
		protected override string DebugString()
		{
			return string.Format("{0} Block={1}", base.DebugString(), Block);
		}
	}
}
