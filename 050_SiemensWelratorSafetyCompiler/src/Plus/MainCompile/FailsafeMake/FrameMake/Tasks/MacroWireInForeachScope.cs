using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Wires a macro parameter to an element of the loop scope named by scopeId.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
    public class MacroWireInForeachScope : MacroWireBase
    {
		[XmlAttribute("scopeId")]
		public string ScopeId { get; set; }

		[XmlAttribute("scopeFunc")]
		[DefaultValue("None")]
		public string ScopeFuncString
		{
			get { return ScopeFunc.ToString(); }
			// Parsed on load; an unknown function name fails during deserialisation.
			set { ScopeFunc = DslEnumUtil.Parse<ScopeFunc>(value); }
		}

		[XmlAttribute("elementIndex")]
		public uint ElementIndex { get; set; }

		[XmlAttribute("defaultAllowed")]
		public bool DefaultAllowed { get; set; }

		internal ScopeFunc ScopeFunc { get; set; }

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
		/// <returns>Returns the debug string with MacroWireInForeachScope specific information.</returns>
		protected override string DebugString()
		{
			return base.DebugString() + " ScopeFunc=" + ScopeFuncString;
		}
	}
}
