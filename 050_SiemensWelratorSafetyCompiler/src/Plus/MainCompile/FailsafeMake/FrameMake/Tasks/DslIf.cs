using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Runs its children only when the condition holds; the result is kept for a following else.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class DslIf : DslInstruction
	{
		[XmlAttribute("condition")]
		public string ConditionString
		{
			get { return Condition.ToString(); }
			set { Condition = DslEnumUtil.Parse<Condition>(value); }
		}

		internal Condition Condition { get; private set; }

		[XmlAttribute("exist")]
		public string BlockExistString
		{
			get { return BlockExist.ToString(); }
			// Only read for the exists condition; for other conditions the value is ignored.
			set { BlockExist = DslEnumUtil.Parse<Block>(value); }
		}

		internal Block BlockExist { get; private set; }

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
		/// <returns>Returns the debug string with If specific information.</returns>
		protected override string DebugString()
		{
			string dbgStr = string.Format("{0} Condition={1}", base.DebugString(), Condition);
			// The block is shown only where the condition actually uses it.
			if (Condition == Condition.exists)
			{
				dbgStr += string.Format(" Block={0}", BlockExist);
			}
			return dbgStr;
		}
	}
}
