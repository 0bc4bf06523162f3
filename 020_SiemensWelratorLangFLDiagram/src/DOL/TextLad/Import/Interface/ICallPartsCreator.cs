/*
 * Declares the step that writes parsed call parts into a compile unit;
 * ITextLadElementProvider.CreateCallPartsCreator builds it for a network writer and an FLD
 * network.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using System.Collections.Generic;
    using System.Xml;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Parts;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLadMapper.Manager;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal interface ICallPartsCreator
    {
        /// <summary>
        /// Each call part is keyed to its uid in the compile unit; resXmlNodelist is the symbolic
        /// resource node list.
        /// </summary>
        void CreateCallParts(Dictionary<ICallPart, int> callPartUIds, ICompileUnit compileUnit, XmlNodeList resXmlNodelist);
    }
}
