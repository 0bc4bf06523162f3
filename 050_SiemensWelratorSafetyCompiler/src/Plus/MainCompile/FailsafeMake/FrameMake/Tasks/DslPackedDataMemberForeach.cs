using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Member loop that also carries a pack count; the count is interpreted by the visitor.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class DslPackedDataMemberForeach : DslDataMemberForeach
	{
		[XmlAttribute("pack")]
		public uint Pack { get; set; }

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
		/// <returns>Returns the debug string with PackedDataMemberForeach specific information.</returns>
		protected override string DebugString()
		{
			return string.Format("{0} Pack={1}", base.DebugString(), Pack);
		}
	}
}
