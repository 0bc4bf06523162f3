/*
 * Creates one parsed operand reference in the compile unit under a UID; no multilingual texts are
 * involved.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface IReferencesCreator
    {
        void CreateReference(IOperandReference reference, int uId, ICompileUnit compileUnit);
    }
}
