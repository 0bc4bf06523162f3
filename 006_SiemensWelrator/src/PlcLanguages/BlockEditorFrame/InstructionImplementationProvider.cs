using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	/// <summary>
	/// Provides the ISTE Instruction Implementation CoreObject from an instruction ident.
	/// </summary>
	public sealed class InstructionImplementationProvider : IInstructionImplementationProvider
	{
		private readonly IBlock m_Block;
		private readonly VelvoTroLibTargetAccess m_LibAccess;

		/// <summary>
		/// Initializes a new instance of the <see cref="InstructionImplementationProvider"/> class.
		/// </summary>
		/// <param name="block">The code block.</param>
		/// <param name="libAccess">Access to the Plc library</param>
		/// <exception cref="ArgumentNullException">Parameter is null!</exception>
		public InstructionImplementationProvider(IBlock block, VelvoTroLibTargetAccess libAccess = null)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");;
			}

			m_Block = block;
			// Without an explicit library access, the PLC library of the block is used.
			m_LibAccess = libAccess ?? block.PLC.PlcLibrary;
		}

		/// <summary>
		/// Returns null without template parameters; the lookup uses the IECPL language and passes
		/// false as last argument.
		/// </summary>
		private static ICoreObject GetImplementingCodeBlockInProjectLib(IInstructionInternal instruction, TemplateParameterNamesAndValues templateParameterNamesAndValues)
		{
			if (templateParameterNamesAndValues == null)
			{
				return null;
			}

			ICoreObject implementingCodeBlockInProjLib = instruction.LibraryElementServices.GetCodeBlock(templateParameterNamesAndValues.TypeNames, templateParameterNamesAndValues.TypeValues, templateParameterNamesAndValues.OperationNames, templateParameterNamesAndValues.OperationValues, "Siemens.Simatic.IECPL", false);
			return implementingCodeBlockInProjLib;
		}

		/// <summary>
		/// Matches by original part name against the blocks derived from the linked library proxy
		/// and returns the first match, or null.
		/// </summary>
		private static ICoreObject GetImplementingCodeBlockInProjFromOriginalPartName(IInstructionInternal instruction, string originalPartNameProjLib)
		{
			//Einige Instruktionen können keinen prototypisierten Block referenzieren, etwa SET_ARRAY_LREAL, welcher keine implementierenden Bausteine hat.
			//In diesem Fall wird ohne Exception null zurückgegeben.
			ICoreObject instrRef = instruction.GetLinkedLibraryProxy();
			if (instrRef == null)
			{
				return null;
			}

			// The collection is disposed after the search, also on an early return from inside the
			// loop.
			using (ICoreObjectCollection codebService = instrRef.GetLinkedObjects(CoreObject.DerivesTo))
			{
				foreach (ICoreObject implementingCodeBlockProj in codebService)
				{
					string implementingCodeBlockOriginalPartName = implementingCodeBlockProj.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;
					// An ordinal, case-sensitive comparison; two null names also match.
					if (String.Equals(originalPartNameProjLib, implementingCodeBlockOriginalPartName))
					{
						return implementingCodeBlockProj;
					}
				}
			}
			return null;
		}


		/// <inheritdoc/>
		public ICoreObject GetImplementationFromInstruction(IInstructionInternal instruction, TemplateParameterNamesAndValues templateParameterNamesAndValues)
		{
			if (instruction == null)
			{
				throw new ArgumentNullException("instruction");
			}

			// 1) prototype in the library
			ICoreObject implementingCodeBlockInProjLib = GetImplementingCodeBlockInProjectLib(instruction, templateParameterNamesAndValues);
			if (implementingCodeBlockInProjLib == null)
			{
				return null;
			}

			// 2) find the implementing block in project with the same original part name
			string originalPartNameProjLib = implementingCodeBlockInProjLib.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;
			return GetImplementingCodeBlockInProjFromOriginalPartName(instruction, originalPartNameProjLib);
		}
	}
}
