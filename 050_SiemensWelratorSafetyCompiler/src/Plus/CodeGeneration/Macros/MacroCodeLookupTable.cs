/*
 * Builds a compiled macro for each MacroDescription when the lookup base type asks for one. It
 * passes the description and its entry from the interface lookup table to a CompiledMacroGenerator
 * that is created from the given string factory.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
	internal class MacroCodeLookupTable : MacroLookuptableBase<MacroDescription, ICompiledMacro>
	{
		private readonly CompiledMacroGenerator m_CompiledMacroGenerator;
		private readonly MacroInterfaceLookupTable m_InterfaceLookupTable;

		/// <summary>
		/// This constructor leaves m_InterfaceLookupTable unset; only the two-argument constructor
		/// assigns the table that CreateLookupValue reads.
		/// </summary>
		public MacroCodeLookupTable(IStringFactory stringFactory)
		{
			m_CompiledMacroGenerator = new CompiledMacroGenerator(stringFactory);
		}

		public MacroCodeLookupTable(IStringFactory stringFactory, MacroInterfaceLookupTable interfaceLookupTable)
			: this(stringFactory)
		{
			if (interfaceLookupTable == null)
			{
				throw new ArgumentNullException("interfaceLookupTable");
			}

			m_InterfaceLookupTable = interfaceLookupTable;
		}

		/// <summary>
		/// Fetches the interface entry for the same description first, so the generated code and
		/// the interface table are built from one selection.
		/// </summary>
		protected override ICompiledMacro CreateLookupValue(MacroDescription selection)
		{
			return m_CompiledMacroGenerator.GenerateCompiledMacro(selection, m_InterfaceLookupTable.GetItem(selection));
		}
	}
}
