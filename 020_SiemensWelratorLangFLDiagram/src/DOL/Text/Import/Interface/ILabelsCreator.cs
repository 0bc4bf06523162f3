/*
 * Creates a parsed label in the compile unit under a UID, without multilingual texts.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface ILabelsCreator
    {
        void CreateLabel(ILabel label, int uId, ICompileUnit compileUnit);
    }
}
