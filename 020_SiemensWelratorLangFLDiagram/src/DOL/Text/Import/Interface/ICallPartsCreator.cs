/*
 * Turns one parsed call part into compile unit content, given its UID, the target compile unit and
 * the multilingual texts.
 */
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface ICallPartsCreator
    {
        void CreateCallPart(ICallPart callPart, int uId, ICompileUnit compileUnit, DBE.MultiLingualTexts multiLingualText);
    }
}
