/*
 * Entry point of the text FLD import: it acts as a service provider, creates the compile unit
 * writer for a given FLD net, and creates the parsers for LAD and FBD text.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.LineTransformer.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Optimization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Preprocessor.Interface;
using Siemens.Welrator.Lang.Progress;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    /// <summary>
    /// Deriving from IServiceProvider lets callers request further services through GetService in
    /// addition to the factory methods declared here.
    /// </summary>
    internal interface ITextFldImportManager : IServiceProvider
    {
        /// <summary>
        /// Creates the text fld compile unit writer.
        /// </summary>
        /// <param name="fldNet">The FLD net.</param>
        ITextFldCompileUnitWriter CreateTextFldCompileUnitWriter(IFLDNet fldNet);

        /// <summary>
        /// Creates the text lad parser.
        /// </summary>
        ITextFldParser CreateTextLadParser(ITextFldFeatureHelper textFldFeatureHelper);

        /// <summary>
        /// Same shape as the LAD parser factory and takes the same feature helper, but for FBD
        /// text.
        /// </summary>
        ITextFldParser CreateTextFbdParser(ITextFldFeatureHelper textFldFeatureHelper);
    }
}
