/*
 * Declares the step that writes parsed instruction parts into a compile unit;
 * ITextLadElementProvider.CreateInstructionPartsCreator builds it for a network writer and an FLD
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
    using Siemens.Welrator.Lang.Assign;

    internal interface IInstructionPartsCreator
    {
        /// <summary>
        /// The uid map has the same type as the instructionPartUIds argument of
        /// IWiresCreator.CreateWires, so one map can be passed to both calls.
        /// </summary>
        void CreateInstructionParts(Dictionary<IInstructionPart, int> instructionPartUIds, ICompileUnit compileUnit, XmlNodeList resXmlNodelist);
    }
}
