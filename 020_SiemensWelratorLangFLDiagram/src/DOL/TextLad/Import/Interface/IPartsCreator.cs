/*
 * Declares the step that writes generic parsed parts, each keyed to its uid, into a compile unit;
 * ITextLadElementProvider.CreatePartsCreator builds it for a network writer.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using System.Xml;

    internal interface IPartsCreator
    {
        void CreateParts(Dictionary<IPart, int> partUIds, PlcLanguages.BlockLogic.ICompileUnit compileUnit, XmlNodeList resXmlNodelist);
    }
}
