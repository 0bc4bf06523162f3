/*
 * Declares the step that writes parsed operand references into a compile unit, each keyed to its
 * uid; ITextLadElementProvider.CreateReferencesCreator builds it for a network writer.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal interface IReferencesCreator
    {
        void CreateReferences(Dictionary<IOperandReference, int> referencesUIds, ICompileUnit compileUnit);
    }
}
