/*
 * Declares the step that writes wires; ITextLadElementProvider.CreateWiresCreator builds it for a
 * network writer and an FLD network.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Parts;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLadMapper.Manager;

    internal interface IWiresCreator
    {
        /// <summary>
        /// Receives the uid maps of parts, references, call parts and instruction parts, of the
        /// same types the other creators take, so those maps can be passed on here.
        /// </summary>
        void CreateWires(IEnumerable<IWire> wires, Dictionary<IPart, int> partUIds, Dictionary<IOperandReference, int> referenceUIds, Dictionary<ICallPart, int> callPartUIds, Dictionary<IInstructionPart, int> instructionPartUIds);
    }
}
