using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Block wire whose array index is based on a container scope, shifted by Offset and resolved
	/// by the chosen strategy.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
	public class MacroContainerBasedIndexArrayWireToBlock : MacroWireToBlock
	{
		[XmlAttribute("scopeId")]
		public string ScopeId { get; set; }

		[XmlAttribute("offset")]
		public uint Offset { get; set; }

		[XmlAttribute("strategy")]
		public string StrategyString
		{
			get { return Strategy.ToString(); }
			// Parsed on load; an unknown strategy name fails during deserialisation.
			set { Strategy = DslEnumUtil.Parse<ArrayContainerStrategyConstraint>(value); }
		}

		internal ArrayContainerStrategyConstraint Strategy { get; private set; }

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
		/// <returns>Returns the debug string with ContainerArrayWire specific information.</returns>
		protected override string DebugString()
		{
			return string.Format("{0} Strategy={1} Offset={2}", base.DebugString(), StrategyString, Offset);
		}
	}
}
