/*
 * Extension method that lets GetTemplateCardinality2 be called on an IInstruction, forwarding the
 * instruction, cardinality name and compiler type unchanged to InstructionExtension.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PLCMigration
{
	public static class PLCMigrationInstructionExtension
	{
		public static int GetTemplateCardinality2(this IInstruction instruction, string templateCardinalityName, string typeOfCompiler )
		{
			return InstructionExtension.GetTemplateCardinality2(instruction, templateCardinalityName, typeOfCompiler );
		}
	}
}
