/*
 * Counterpart for instruction parts: takes one parsed instruction part with its UID, the target
 * compile unit and the multilingual texts.
 */
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface IInstructionPartsCreator
    {
        void CreateInstructionPart(IInstructionPart instructionPart, int uId, ICompileUnit compileUnit, DBE.MultiLingualTexts MultiLingualTexts);
    }
}
