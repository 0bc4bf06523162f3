using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Runs its children only when the last visited if evaluated to false; it has no condition of
	/// its own.
	/// </summary>
	public class DslElse : DslInstruction
	{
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
	}
}
