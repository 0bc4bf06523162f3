/*
 * Declares the entry point for importing TextLAD: it creates a parser for TextLAD part info and a
 * compile unit writer for an FLD network, and as a System.IServiceProvider it also hands out
 * services by type through GetService.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using Automation.ObjectFrame.Core.Debug.Contracts;
    using Siemens.Automation.ObjectFrame.Core;
    using Siemens.Automation.TIA.ObjectFrame.TIAServiceInterface;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDImplementation.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Events;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.FLDDebugInfo;
    using System;

    /// <summary>
    ///  Provides methods to import a TextLAD FLD network into the network serialization format.
    /// </summary>
    internal interface ITextLadImportManager : IServiceProvider
    {
        /// <summary>
        /// Returns a writer for the given network; its WriteFLDToCompileUnit then does the writing
        /// without further arguments.
        /// </summary>
        ITextLadCompileUnitWriter CreateTextLadCompileUnitWriter(IFLDNet fldNet);

        ITextLadParser CreateTextLadParser(ITextLadPartInfo textLadPartInfo);
    }
}
