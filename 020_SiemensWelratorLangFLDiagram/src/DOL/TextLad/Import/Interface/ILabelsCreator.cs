/*
 * Declares the step that writes parsed jump labels into a compile unit;
 * ITextLadElementProvider.CreateLabelsCreator builds it for a network writer only.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.Model.Parts;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal interface ILabelsCreator
    {
        /// <summary>
        /// The full name fixes the key type as the parser's domain-object label, and each label is
        /// mapped to its uid.
        /// </summary>
        void CreateLabels(Dictionary<Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.ILabel, int> labelUIds, ICompileUnit compileUnit);
    }
}
