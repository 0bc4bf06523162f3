using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.Documents.DOL;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    // The program's namespace Siemens.Welrator.Lang.Resource would hide the documents' resource here.
    using Resource = Siemens.Welrator.Lang.Blocks.Documents.DOL.Resource;

    /// <summary>
    /// Helper class to generate mlc file content.
    /// </summary>
    internal class MlcContentGenerator
    {
        /// <summary>
        /// Gets the code block.
        /// </summary>
        ICodeBlockInternal CodeBlock {get;}

        /// <summary>
        /// Gets the interface resource document content.
        /// </summary>
        IResourceDocumentContent m_interfaceResourceDocumentContent;

        /// <summary>
        /// Initializes a new instance of the <see cref="MlcContentGenerator" /> class.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <param name="InterfaceResourceDocumentContent">Content of the interface resource document.</param>
        public MlcContentGenerator(ICodeBlockInternal codeBlock, IResourceDocumentContent InterfaceResourceDocumentContent)
        {
            this.CodeBlock = codeBlock;
            this.m_interfaceResourceDocumentContent = InterfaceResourceDocumentContent;
        }

        /// <summary>
        /// Gets the mlc resource content.
        /// </summary>
        /// <param name="blockComment">The block comment.</param>
        /// <param name="blockCommentId">The block comment id.</param>
        /// <param name="blockTitle">The Block title.</param>
        /// <param name="blockTitleId">The Block title id.</param>
        /// <returns>BlockSyntacticalTextResult.</returns>
        public string GetMLCResourceContent(IDictionary<CultureInfo, string> blockComment, string blockCommentId, IDictionary<CultureInfo, string> blockTitle, string blockTitleId)
        {
            var compileUnits = CodeBlock.CompileUnits;
            var content = new ResourceDocumentContent();
            // A current culture missing from the dictionary skips the part, as does an id or
            // current-culture text that is blank or whitespace.
            string currentCultureText;
            if (!String.IsNullOrWhiteSpace(blockCommentId) && blockComment.TryGetValue(CultureInfo.CurrentCulture, out currentCultureText) && !String.IsNullOrWhiteSpace(currentCultureText))
            {
                this.BuildBlockComment(blockComment, blockCommentId, content);
            }
            if (!String.IsNullOrWhiteSpace(blockTitleId) && blockTitle.TryGetValue(CultureInfo.CurrentCulture, out currentCultureText) && !String.IsNullOrWhiteSpace(currentCultureText))
            {
                // Titles are built with the same helper as comments, each under its own id.
                this.BuildBlockComment(blockTitle, blockTitleId, content);
            }
            // Parts are added in a fixed order: block comment, title, interface variables, then
            // the element, network comment and network title parts of each unit.
            this.BuildInterfaceVariableComments(content);
            foreach (var unit in compileUnits)
            {
                BuildElementComments(unit, content);
                BuildNetworkComments(unit, content);
                BuildNetworkTitleComments(unit, content);
            }
            var mlcContentBuilder = new MlcContentBuilder(CodeBlock.CoreObject.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.Documents.DOL.YamlParser") as Siemens.Welrator.Lang.Documents.DOLInternal.IYamlParser);
            return mlcContentBuilder.PrepareContent(content);
        }

        /// <summary>
        /// Gets the network mlc id.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="commentNametext">The name text.</param>
        /// <returns>string.</returns>
        public string GetNetworkMlcId(ICompileUnit compileUnit, string commentNametext)
        {
            // An id comes from the MLC mapper of the unit's parent block, keyed by the name text
            // and the unit's RefID.
            return compileUnit.Parent.GetWorkingContext().DlcResolver.Get<Siemens.Welrator.Lang.ResourceHandling.DOLInternal.IMlcEnvironmentFactory>().GetMlcMapper(compileUnit.Parent.GetWorkingContext(), compileUnit.Parent.CoreObject).GetMlcId(commentNametext, compileUnit.RefID, Siemens.Welrator.Lang.ResourceHandling.DOLInternal.MlcContextType.CompileUnit);
        }

        /// <summary>
        /// Gets the block mlc id.
        /// </summary>
        /// <param name="commentNametext">The comment nametext.</param>
        /// <returns>string.</returns>
        public string GetBlockMlcId(string commentNametext)
        {
            return this.CodeBlock.GetWorkingContext().DlcResolver.Get<Siemens.Welrator.Lang.ResourceHandling.DOLInternal.IMlcEnvironmentFactory>().GetMlcMapper(this.CodeBlock.GetWorkingContext(), this.CodeBlock.CoreObject).GetMlcId(commentNametext, Siemens.Welrator.Lang.ResourceHandling.DOLInternal.MlcContextType.Block);
        }

        /// <summary>
        /// Builds the interface variable comments.
        /// </summary>
        /// <param name="content">The content.</param>
        private void BuildInterfaceVariableComments(IResourceDocumentContent content)
        {
            foreach (var part in this.m_interfaceResourceDocumentContent.ResourceDocumentParts)
            {
                content.AddResourceDocumentPart(part);
            }
        }

        /// <summary>
        /// Builds the block comment.
        /// </summary>
        /// <param name="blockComment">The block comment.</param>
        /// <param name="blockCommentId">The block comment id.</param>
        /// <param name="content">The content.</param>
        private void BuildBlockComment(IDictionary<CultureInfo, string>  blockComment, string blockCommentId, IResourceDocumentContent content)
        {
            IResourceDocumentContentPart part = new ResourceDocumentContentPart();

            foreach (var commentItem in blockComment)
            {
                IResource resource = new Resource();
                resource.Text = commentItem.Value;
                resource.Culture = commentItem.Key;
                part.AddResource(resource);
            }
            part.Id = blockCommentId;
            content.AddResourceDocumentPart(part);
        }

        /// <summary>
        /// Builds the network title comments.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="content">The content.</param>
        private void BuildNetworkTitleComments(ICompileUnit compileUnit, IResourceDocumentContent content)
        {
            var titleMlcId = GetNetworkMlcId(compileUnit, "S7_NetworkTitle");
            // When the mapper returns no id, the part is left out and the title is not emitted.
            if (!string.IsNullOrEmpty(titleMlcId))
            {
                IResourceDocumentContentPart titlePart = new ResourceDocumentContentPart();
                AddResourceFromDictionary(titlePart, compileUnit.TitleDictionary);
                titlePart.Id = titleMlcId;
                content.AddResourceDocumentPart(titlePart);
            }
        }

        /// <summary>
        /// Builds the network comments.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="content">The content.</param>
        private void BuildNetworkComments(ICompileUnit compileUnit, IResourceDocumentContent content)
        {
            var commentMlcId = GetNetworkMlcId(compileUnit, "S7_NetworkComment");
            if (!string.IsNullOrEmpty(commentMlcId))
            {
                IResourceDocumentContentPart commentPart = new ResourceDocumentContentPart();
                AddResourceFromDictionary(commentPart, compileUnit.CommentDictionary);
                commentPart.Id = commentMlcId;
                content.AddResourceDocumentPart(commentPart);
            }
        }

        /// <summary>
        /// Adds the resource from dictionary.
        /// </summary>
        /// <param name="part">The part.</param>
        /// <param name="commentDictionary">The comment dictionary.</param>
        private void AddResourceFromDictionary(IResourceDocumentContentPart part, IDictionary<System.Globalization.CultureInfo, string> commentDictionary)
        {
            foreach (var networkComment in commentDictionary)
            {
                var networkCommentResource = new Resource();
                networkCommentResource.Text = networkComment.Value;
                networkCommentResource.Culture = networkComment.Key;
                part.AddResource(networkCommentResource);
            }
        }

        /// <summary>
        /// Builds the element comments.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="content">The content.</param>
        private void BuildElementComments(ICompileUnit compileUnit, IResourceDocumentContent content)
        {
            Siemens.Welrator.Lang.ResourceHandling.DOLInternal.IMlcMapper mlcMapper = compileUnit.Parent.GetWorkingContext().DlcResolver.Get<Siemens.Welrator.Lang.ResourceHandling.DOLInternal.IMlcEnvironmentFactory>().GetMlcMapper(compileUnit.Parent.GetWorkingContext(), compileUnit.Parent.CoreObject);
            foreach (var item in compileUnit.EnumerateElementComments())
            {
                IResourceDocumentContentPart networkElementCommentPart = new ResourceDocumentContentPart();
                // A null comment value still produces a part with no resources, so every element
                // comment gets an id entry.
                var cultures = item.Value?.GetAllCultures().ToList();
                if (cultures != null)
                {
                    foreach (var lang in cultures)
                    {
                        IResource networkElementCommentResource = new Resource();

                        networkElementCommentResource.Text = item.Value?[lang];
                        networkElementCommentResource.Culture = lang;
                        networkElementCommentPart.AddResource(networkElementCommentResource);
                    }
                }
                // The element key is converted to a string and used as the name text for the id
                // lookup.
                networkElementCommentPart.Id = mlcMapper.GetMlcId(item.Key.ToString(), compileUnit.RefID, Siemens.Welrator.Lang.ResourceHandling.DOLInternal.MlcContextType.ElementComment);
                content.AddResourceDocumentPart(networkElementCommentPart);
            }
        }
    }
}
