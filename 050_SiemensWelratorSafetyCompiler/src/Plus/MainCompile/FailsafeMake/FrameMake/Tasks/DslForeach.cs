using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Runs its children once for each element found for ForBlock; how elements are found depends
	/// on the block kind in the visitor.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class DslForeach : DslInstruction
	{
		[XmlAttribute("for")]
		public string ForBlockName
		{
			get { return ForBlock.ToString(); }
			// Parsed on load; an unknown name fails during deserialisation.
			set { ForBlock = DslEnumUtil.Parse<Block>(value); }
		}

		internal Block ForBlock { get; private set; }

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
		/// <returns>Returns the debug string with Foreach specific information.</returns>
		protected override string DebugString()
		{
			return string.Format("{0} Block={1}", base.DebugString(), ForBlock);
		}
	}
}
