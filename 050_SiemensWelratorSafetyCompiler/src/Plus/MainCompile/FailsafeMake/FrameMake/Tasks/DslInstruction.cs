/*
 * Base for instructions that own an ordered list of child instructions, which nests the DSL into a
 * tree. The XmlElement mapping tells the serializer which element name becomes which instruction
 * type, and children keep their document order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	[DebuggerDisplay("{DebugString(),nq}")]
	[XmlInclude(typeof(CallAndWire))]
	[XmlInclude(typeof(DslForeach))]
	[XmlInclude(typeof(DslIf))]
	[XmlInclude(typeof(DslElse))]
	[XmlInclude(typeof(DslDataMemberForeach))]
	[XmlInclude(typeof(PlaceMacro))]
	public abstract class DslInstruction : BaseInstruction
	{
		protected DslInstruction()
		{
			// The list exists from construction and has no setter, so the serializer adds parsed
			// children into it and Childs is never null.
			Childs = new List<BaseInstruction>();
		}

		[XmlElement("callandwire", typeof(CallAndWire))]
		[XmlElement("callBlock", typeof(CallBlock))]
		[XmlElement("if", typeof(DslIf))]
		[XmlElement("else", typeof(DslElse))]
		[XmlElement("foreach", typeof(DslForeach))]
		[XmlElement("wire", typeof(Wire))]
		[XmlElement("wirefunc", typeof(WireFunc))]
		[XmlElement("foreachmember", typeof(DslDataMemberForeach))]
		[XmlElement("foreachpackedmember", typeof(DslPackedDataMemberForeach))]
		[XmlElement("placemacro", typeof(PlaceMacro))]
		[XmlElement("macrowireinscope", typeof(MacroWireInForeachScope))]
		[XmlElement("macrowiretoblock", typeof(MacroWireToBlock))]
		[XmlElement("macrocontainerbasedindexarraywiretoblock", typeof(MacroContainerBasedIndexArrayWireToBlock))]
		public List<BaseInstruction> Childs { get; }

		/// <summary>
		/// Implementation of the <see cref="IDslInstruction.DebugString"/> method.
		/// </summary>
		/// <returns>Returns the debug string with the number of children.</returns>
		protected override string DebugString()
		{
			// Counts only direct children, not nested ones.
			return string.Format("{0} Children={1}", base.DebugString(), Childs.Count);
		}
	}
}
