/*
 * Creates a whole parsed text network in a compile unit with the multilingual texts, rather than
 * one element under its own UID.
 */
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface INetworkCreationHandler
    {
        void CreateNetwork(ITextFldNetwork fldNetwork, ICompileUnit compileUnit, MultiLingualTexts multiLingualText);
    }
}
