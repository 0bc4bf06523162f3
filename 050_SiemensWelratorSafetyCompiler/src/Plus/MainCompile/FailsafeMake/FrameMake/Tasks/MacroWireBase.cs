using System.Diagnostics;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	/// <summary>
	/// Shared data of macro wires: the macro parameter being connected and whether the F-program
	/// may write it.
	/// </summary>
	[DebuggerDisplay("{DebugString(),nq}")]
    [XmlInclude(typeof(MacroWireInForeachScope))]
    [XmlInclude(typeof(MacroWireToBlock))]
	public abstract class MacroWireBase : BaseInstruction
	{
		[XmlAttribute("parameter")]
		public string MacroParameterName { get; set; }

		[XmlAttribute("WriteFromFProgramPossible")]
		public bool WriteFromFProgramPossible { get; set; }

		/// <summary>
		/// Implementation of the <see cref="IDslInstruction.DebugString"/> method.
		/// </summary>
		/// <returns>Returns the debug string with MacroWire specific information.</returns>
		protected override string DebugString()
		{
			return base.DebugString() + " Macro=" + MacroParameterName;
		}
	}
}
