/*
 * Creates a compile unit for a target block from an existing one. The existing unit lends its core
 * object, and its programming language is copied onto the new unit because the constructor does
 * not set it.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.CompileUnit
{
    internal class TempCompileUnitProvider : ITempCompileUnitProvider
    {
        public ICompileUnit CreateTempCompileUnit(IBlock targetBlock, ICompileUnit sourceCompileUnit)
        {
            if (targetBlock == null)
                throw new ArgumentNullException(nameof(targetBlock));
            if (sourceCompileUnit == null)
                throw new ArgumentNullException(nameof(sourceCompileUnit));
            var CU = new InitialValuesAcquisitionCompileUnit(targetBlock, sourceCompileUnit);
            CU.ProgrammingLanguage = sourceCompileUnit.ProgrammingLanguage;
            return CU;
        }
    }
}
