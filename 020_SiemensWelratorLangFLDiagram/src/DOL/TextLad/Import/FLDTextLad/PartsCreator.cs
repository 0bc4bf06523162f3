/*
 * Turns parsed parts into exchange parts on the network writer given to the base class. Each
 * dictionary entry yields one new part, built from the parser part's name and its assigned UId.
 * The part's additional attributes are then applied using the compile unit and the resource XML
 * nodes.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    internal class PartsCreator : PartsCreatorBase, IPartsCreator
    {
        public PartsCreator(IExchangeNetCurrent networkWriter) : base(networkWriter) { }

        public void CreateParts(Dictionary<IPart, int> partUIds, ICompileUnit compileUnit, XmlNodeList resXmlNodelist)
        {
            foreach (var keyValuePair in partUIds)
            {
                IExchangePartCurrent part = CreateNewPart(keyValuePair.Key.Name, keyValuePair.Value, compileUnit);
                HandleAdditionalAttributes(keyValuePair.Key.AdditionalAttributes, part, compileUnit, resXmlNodelist);
            }
        }
    }
}
