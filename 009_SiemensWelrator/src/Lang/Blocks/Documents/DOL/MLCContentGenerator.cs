/*
 * Gathers the multilingual comments of a code block and turns them into s7res resource text. For
 * each compile unit it records the network title, the network comment and every element comment.
 * Each becomes a resource part keyed by an MLC id from the mapper, holding one resource per
 * culture. Entries for which the mapper returns no id are skipped. The parts are added to the
 * resource content passed in, so each call of GetMLCResourceContent adds its parts to that same
 * object again. Rendering uses an MlcContentBuilder backed by a YAML parser and happens only when
 * at least one part exists.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class MlcContentGenerator
    {
        private readonly ICodeBlockInternal CodeBlock;
        private readonly IResourceDocumentContent m_ResourceDocumentContent;
        private readonly IMlcMapper m_MlcMapper;

        public MlcContentGenerator(ICodeBlockInternal codeBlock, IResourceDocumentContent ResourceDocumentContent)
        {
            CodeBlock = codeBlock;
            m_ResourceDocumentContent = ResourceDocumentContent;

            // The MLC mapper is resolved through the working context's DLC resolver and bound to
            // this block's core object; every id lookup goes through it.
            IWorkingContext workingContext = codeBlock.GetWorkingContext();
            IMlcEnvironmentFactory mlcEnvironment = workingContext.DlcResolver.Get<IMlcEnvironmentFactory>();
            m_MlcMapper = mlcEnvironment.GetMlcMapper(workingContext, codeBlock.CoreObject);
        }

        public string GetMLCResourceContent()
        {
            // For each compile unit, parts are added in the order title, comment, element
            // comments; this sets their order in the resource content.
            foreach (var compileUnit in CodeBlock.CompileUnits)
            {
                BuildNetworkTitleComments(compileUnit);

                BuildNetworkComments(compileUnit);

                BuildElementComments(compileUnit);
            }

            // build s7res content
            MlcContentBuilder mlcContentBuilder =
                new MlcContentBuilder(CodeBlock.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.Documents.DOL.YamlParser") as IYamlParser);

            // Return empty string when ResourceDocumentParts is empty
            if (m_ResourceDocumentContent.ResourceDocumentParts.Count == 0)
            {
                return string.Empty;
            }

            return mlcContentBuilder.PrepareContent(m_ResourceDocumentContent);
        }

        /// <summary>
        /// Both network title and network comment lookups use the NetworkTitleComment context type.
        /// They are told apart only by the name text, "S7_NetworkTitle" or "S7_NetworkComment",
        /// within the compile unit's RefID.
        /// </summary>
        public string GetNetworkMlcId(ICompileUnit compileUnit, string commentNametext)
        {
            return
                m_MlcMapper.GetMlcId(commentNametext, compileUnit.RefID,
                    MlcContextType.NetworkTitleComment);
        }

        private void BuildNetworkTitleComments(ICompileUnit compileUnit)
        {
            string mlcId = GetNetworkMlcId(compileUnit, "S7_NetworkTitle");

            // An empty or null id means the mapper has no entry, so no part is created for this
            // title.
            if (!string.IsNullOrEmpty(mlcId))
            {
                ResourceDocumentContentPart resourceDocumentContentPart =
                    new ResourceDocumentContentPart(mlcId);

                AddResourceFromDictionary(resourceDocumentContentPart, compileUnit.TitleDictionary);

                m_ResourceDocumentContent.AddResourceDocumentPart(resourceDocumentContentPart);
            }
        }

        private void BuildNetworkComments(ICompileUnit compileUnit)
        {
            string mlcId = GetNetworkMlcId(compileUnit, "S7_NetworkComment");


            if (!string.IsNullOrEmpty(mlcId))
            {
                ResourceDocumentContentPart resourceDocumentContentPart =
                    new ResourceDocumentContentPart(mlcId);

                AddResourceFromDictionary(resourceDocumentContentPart, compileUnit.CommentDictionary);

                m_ResourceDocumentContent.AddResourceDocumentPart(resourceDocumentContentPart);
            }
        }

        /// <summary>
        /// Adds one resource per dictionary entry, pairing each culture with its text; an empty
        /// dictionary leaves the part without resources.
        /// </summary>
        private void AddResourceFromDictionary(ResourceDocumentContentPart part, IDictionary<System.Globalization.CultureInfo, string> commentDictionary)
        {
            foreach (var entry in commentDictionary)
            {
                Resource resource = new Resource(entry.Key, entry.Value);
                part.AddResource(resource);
            }
        }

        private void BuildElementComments(ICompileUnit compileUnit)
        {
            foreach (KeyValuePair<int, ICoreTextDataAccess> elementComment in compileUnit.EnumerateElementComments())
            {
                // The element's integer key, converted to a string, serves as the name within the
                // compile unit, looked up in the ElementComment context.
                string mlcId = m_MlcMapper.GetMlcId(elementComment.Key.ToString(), compileUnit.RefID,
                    MlcContextType.ElementComment);

                if (!string.IsNullOrEmpty(mlcId))
                {
                    ResourceDocumentContentPart resourceDocumentContentPart =
                        new ResourceDocumentContentPart(mlcId);

                    // When the text access is null, the culture list is null and no resources are
                    // added. The part is still added to the content below, with no texts.
                    List<System.Globalization.CultureInfo> culturesInfos = elementComment.Value?.GetAllCultures().ToList();
                    if (culturesInfos != null)
                    {
                        foreach (System.Globalization.CultureInfo culture in culturesInfos)
                        {
                            Resource resource = new Resource(culture, elementComment.Value?[culture]);
                            resourceDocumentContentPart.AddResource(resource);
                        }
                    }
                    m_ResourceDocumentContent.AddResourceDocumentPart(resourceDocumentContentPart);
                }
            }
        }
    }
}
