/*
 * Declares the writer that puts an FLD network into a compile unit;
 * ITextLadImportManager.CreateTextLadCompileUnitWriter builds it for one IFLDNet.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Utilities;
    using Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOL.BlockLogicAdapters;
    using Siemens.Welrator.Lang.FLDiagram.DOL.BlockLogicAdapters.Factories;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FileModel.Native2SL.int129;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLadMapper.Manager;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Textlad;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using TextLad.TIA.Internal;
    using DOLPrivate.FLDImplementation;

    internal interface ITextLadCompileUnitWriter
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so it works only from the state the writer was
        /// built with, such as the IFLDNet given to CreateTextLadCompileUnitWriter.
        /// </summary>
        void WriteFLDToCompileUnit();
    }
}
