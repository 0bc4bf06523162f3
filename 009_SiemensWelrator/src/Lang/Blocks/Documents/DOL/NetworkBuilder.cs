/*
 * Base for builders that produce one network's text. Build writes, in order, an attribute block,
 * the NETWORK line, the subclass content and END_NETWORK without a trailing newline; subclasses
 * supply only the language name and the content. The constructor needs the compile unit's parent
 * to be both an IIECPLObject and an IBusinessLogicObject, because it takes the working context and
 * core object from it to get the MLC mapper.
 */
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// It is intended to build block specific IecplCompileunitPart, which contains the textual compileunit (network). 
    /// </summary>
    internal abstract class NetworkBuilder
    {
        private readonly IMlcMapper m_MlcMapper;

        protected abstract void WriteNetworkContent(StringBuilder builder);
        protected abstract string GetLanguage();

        protected ICompileUnit CompileUnit { get; }

        internal NetworkBuilder(ICompileUnit compileUnit)
        {
            CompileUnit = compileUnit;
            // If the compile unit's parent is not an IIECPLObject, this cast throws
            // InvalidCastException.
            var workingContext = ((IIECPLObject)compileUnit.Parent).GetWorkingContext();
            var mlcEnvironmentFactory = workingContext.DlcResolver.Get<IMlcEnvironmentFactory>();
            m_MlcMapper = mlcEnvironmentFactory.GetMlcMapper(workingContext, ((IBusinessLogicObject)compileUnit.Parent).CoreObject);
        }

        /// <summary>
        /// Builds the textual representation of the network.
        /// </summary>
        internal string Build()
        {
            var builder = new StringBuilder();
            // The order of these four calls is the text layout: attributes precede the NETWORK
            // keyword they describe.
            WriteAttributes(builder);
            WriteNetworkStart(builder);
            WriteNetworkContent(builder);
            WriteNetworkEnd(builder);
            return builder.ToString();
        }

        private void WriteAttributes(StringBuilder builder)
        {
            // S7_Language is always present, and the title and comment follow it only when mapped.
            var attributes = new Dictionary<string, string>
            {
                { "S7_Language", GetLanguage() }
            };

            AddNetworkTitleAttribute(attributes);
            AddNetworkCommentAttribute(attributes);

            var attributesText = StringFormater.FormateAttributes(attributes);

            builder.Append(attributesText);
        }

        private void WriteNetworkStart(StringBuilder builder)
        {
            builder.AppendLine("NETWORK");
        }

        private void WriteNetworkEnd(StringBuilder builder)
        {
            // Uses Append, not AppendLine, so whatever the caller writes next decides what follows
            // the closing keyword.
            builder.Append("END_NETWORK");
        }

        private void AddNetworkTitleAttribute(IDictionary<string, string> attributes)
        {
            // The lookup is keyed by the compile unit's RefID in the network cache, so each
            // network maps to its own title id; an empty id adds no attribute.
            var mlcId = m_MlcMapper.GetMlcId("S7_NetworkTitle", CompileUnit.RefID, MlcContextType.MlcCacheForNetworks);

            if (!string.IsNullOrEmpty(mlcId))
            {
                attributes.Add("S7_NetworkTitle", mlcId);
            }
        }

        private void AddNetworkCommentAttribute(IDictionary<string, string> attributes)
        {
            // Keyed by RefID like the title; an empty id omits S7_NetworkComment.
            var mlcId = m_MlcMapper.GetMlcId("S7_NetworkComment", CompileUnit.RefID, MlcContextType.MlcCacheForNetworks);

            if (!string.IsNullOrEmpty(mlcId))
            {
                attributes.Add("S7_NetworkComment", mlcId);
            }
        }
    }
}
