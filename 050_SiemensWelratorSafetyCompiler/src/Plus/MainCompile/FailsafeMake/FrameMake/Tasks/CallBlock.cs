using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Inserts a call of one block without running children; the block name is the element's text
	/// content.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class CallBlock : BaseInstruction
	{
		[XmlText]
		public string BlockName
		{
			get { return Block.ToString(); }
			// The XML text is parsed into a Block; unknown names fail on load.
			set { Block = DslEnumUtil.Parse<Block>(value); }
		}

		/// <summary>
		/// Excluded from serialisation because BlockName already carries the same value as text.
		/// </summary>
		[XmlIgnore]
		internal Block Block { get; private set; }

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
		/// <returns>Returns the debug string with CallBlock specific information.</returns>
		protected override string DebugString()
		{
			return string.Format("{0} Block={1}", base.DebugString(), Block);
		}
	}
}
