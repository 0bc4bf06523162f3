/*
 * Serves as the single shared entry point for the text FLD import. It hands out compile unit
 * writers for a given FLD net and parsers for the LAD and FBD text variants, and as an
 * IServiceProvider it hands out network creators. Each call builds a fresh object, and the manager
 * keeps no fields, so its one instance carries nothing from one call to the next.
 */
using Siemens.Welrator.Lang.FLD.Text.DOL.Parser;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import
{
    internal class TextFldImportManager : ITextFldImportManager, IServiceProvider
    {
        /// <summary>
        /// The private constructor makes this the only instance, and it is created when the type is
        /// initialized.
        /// </summary>
        public static ITextFldImportManager Instance { get; } = new TextFldImportManager();

        private TextFldImportManager()
        {
        }

        #region ITextFldImportManager members

        public ITextFldCompileUnitWriter CreateTextFldCompileUnitWriter(IFLDNet fldNet)
        {
            return new TextFldCompileUnitWriter(fldNet);
        }

        #endregion ITextFldImportManager members

        #region IServiceProvider

        /// <summary>
        /// Only ITextFldNetworkCreator is served, with a new creator for each request; any other
        /// type, including null, yields null, as the IServiceProvider contract allows.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITextFldNetworkCreator))
            {
                return new TextFldNetworkCreator();
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Creates a new TextFldParser.
        /// </summary>
        /// <param name="textFldFeatureHelper">The TextFldFeatureHelper.</param>
        /// <returns>New TextFldParser</returns>
        public ITextFldParser CreateTextLadParser(ITextFldFeatureHelper textFldFeatureHelper)
        {
            // A new ParserFactory is built for each call from the helper passed in, so every
            // parser is tied to that helper and nothing is cached between calls.
            return new ParserFactory(textFldFeatureHelper).CreateTextLadParser();
        }

        /// <summary>
        /// Creates a new TextFldParser.
        /// </summary>
        /// <param name="textFldFeatureHelper">The TextFldFeatureHelper.</param>
        /// <returns>New TextFldParser</returns>
        public ITextFldParser CreateTextFbdParser(ITextFldFeatureHelper textFldFeatureHelper)
        {
            // Works the same way as the LAD variant but asks the factory for the FBD parser.
            return new ParserFactory(textFldFeatureHelper).CreateTextFbdParser();
        }
    }
}
