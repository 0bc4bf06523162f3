using System.Diagnostics;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	[DebuggerDisplay("{DebugString(),nq}")]
	public class Allowed : BaseInstruction
	{
		[XmlAttribute("outBlock")]
		public string OutBlockName { get; set; }

		[XmlAttribute("outParameter")]
		public string OutParameter { get; set; }

		/// <summary>
		/// Implementation of the <see cref="BaseInstruction.Accept"/> method.
		/// </summary>
		/// <param name="visitor">The visitor to call.</param>
		public override void Accept(IDslVisitor visitor)
		{
		}

		/// <summary>
		/// Implementation of the <see cref="IDslInstruction.DebugString"/> method.
		/// </summary>
		/// <returns>Returns the debug string with Allowed specific information.</returns>
		protected override string DebugString()
		{
			return base.DebugString() + " Out=" + OutBlockName + "." + OutParameter;
		}
	}
}
