using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Wire with a fixed source: connects OutBlock.OutParameter to the input block parameter.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class Wire : BaseWire
	{
		[XmlAttribute("outBlock")]
		public string OutBlockName
		{
			get { return OutBlock.ToString(); }
			// Fills the OutBlock declared on BaseWire; parsed, so unknown names fail on load.
			set { OutBlock = DslEnumUtil.Parse<Block>(value); }
		}

		[XmlAttribute("outParameter")]
		public string OutParameter { get; set; }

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
		/// <returns>Returns the debug string with Wire specific information.</returns>
		protected override string DebugString()
		{
			return base.DebugString() + " Out=" + OutBlockName + "." + OutParameter;
		}
	}
}
