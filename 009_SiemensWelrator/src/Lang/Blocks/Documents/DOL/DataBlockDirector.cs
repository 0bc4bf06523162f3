/*
 * Produces the s7dcl source text of one data block. The text is built in this order: the namespace
 * opening, the attribute list, a DATA_BLOCK header, the member declarations and END_DATA_BLOCK,
 * then the namespace closing. The header names the block and, for UDT-based, instance or system
 * data blocks, the type or source block after a colon. The attribute and member builders come from
 * the document factory and share one resource document content, which collects the resource parts
 * they produce. A restricted-symbol provider loaded at construction decides which names must be
 * quoted.
 */
using DataBlockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Definitions;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class DataBlockDirector : IDirector
    {
        private readonly NamespaceBuilder m_NamespaceBuilder;
        private readonly IContentBuilder m_AttributeContentBuilder;
        private readonly IContentBuilder m_MemberContentBuilder;
        private readonly IIECPLObject m_BusinessLogicObject;
        private readonly IResourceDocumentContent m_ResourceDocumentContent;
        private readonly IRestrictedSymbolsDataProvider m_RestrictedSymbolsDataProvider;

        public DataBlockDirector(IDocumentFactory documentFactory, IIECPLObject businessLogicObject, IResourceDocumentContent resourceDocumentContent)
        {
            m_BusinessLogicObject = businessLogicObject;
            m_ResourceDocumentContent = resourceDocumentContent;
            m_NamespaceBuilder = new NamespaceBuilder(businessLogicObject);
            m_AttributeContentBuilder = documentFactory.GetAttributeContentBuilder(m_BusinessLogicObject);
            m_MemberContentBuilder = documentFactory.GetInterfaceBuilder(m_BusinessLogicObject);

            // The keyword provider is loaded by name from the working context's DLC manager and
            // cast with as; every quoting decision below depends on it.
            m_RestrictedSymbolsDataProvider =
                businessLogicObject.CoreObject.GetWorkingContext().DlcManager.Load("Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc") as
                    IRestrictedSymbolsDataProvider;
        }

        public string ConstructFileContent()
        {
            StringBuilder sb = new StringBuilder();

            // The namespace opening must be written before the block text and closed after it, so
            // the block ends up nested inside the namespace.
            m_NamespaceBuilder.WriteStart(sb);

            // The block is built into a separate string so that the whole block can be indented at
            // once when it sits inside a namespace.
            string blockText = GetBlockText();

            if (!m_NamespaceBuilder.IsNamespaceEmpty)
            {
                // Add indentation for the block content. Block will be indented under the namespace in s7dcl 
                blockText = StringFormater.AddIndentation(blockText, "    ");
            }

            sb.Append(blockText);

            m_NamespaceBuilder.WriteEnd(sb);

            return sb.ToString();
        }

        private string GetBlockText()
        {
            StringBuilder blockTextBuilder = new StringBuilder();

            // Attributes are prepared before the DATA_BLOCK keyword because s7dcl places the
            // attribute braces above the block header. Any resource parts added by this step land
            // in the shared resource content.
            string attribute = m_AttributeContentBuilder.PrepareContent(m_ResourceDocumentContent);
            blockTextBuilder.Append(attribute);

            WriteBlockStart(blockTextBuilder);

            // The member declarations follow the header line. WriteBlockStart always ends that
            // line, except in the UDT case when no THIS member is found.
            string memberDeclaration = m_MemberContentBuilder.PrepareContent(m_ResourceDocumentContent);
            blockTextBuilder.Append(memberDeclaration);

            blockTextBuilder.AppendLine("END_DATA_BLOCK");

            return blockTextBuilder.ToString();
        }

        private void WriteBlockStart(StringBuilder blockTextBuilder)
        {
            string blockName = m_NamespaceBuilder.EntityName;

            blockTextBuilder.Append("DATA_BLOCK");
            blockTextBuilder.Append(" ");

            // Only DataBlockBase objects are cast to IDataBlock. Every other block class is
            // written with just its own quoted name.
            if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlockBase)
            {
                IDataBlock dataBlockObject = m_BusinessLogicObject as IDataBlock;

                // A UDT-based block is written as "name : type". The type comes from the THIS
                // member of the full structural interface view, rendered by PropertyHandler.
                if (dataBlockObject.DatablockType.Type == DataBlockType.UDT)
                {
                    blockTextBuilder.Append(CreateQuotedName(blockName));
                    blockTextBuilder.Append(" : ");

                    IMemberRoot blockInterfaceView = m_BusinessLogicObject.BlockInterface.CreateStructuralView(ViewElements.All);
                    IMember member = blockInterfaceView.Children["THIS"];
                    if (null != member)
                    {
                        PropertyHandler propertyHandler = new PropertyHandler();
                        string udtName = propertyHandler.ProcessDataType(member);
                        blockTextBuilder.AppendLine(udtName);
                    }
                }
                else if (dataBlockObject.IsIDB || dataBlockObject.IsSystem)
                {
                    // Instance and system data blocks reference their source block. When
                    // GetSourceBlockOfIDB yields nothing, the header falls back to the block's own
                    // quoted name with no colon.
                    var iSource = m_BusinessLogicObject.CoreObject.GetSourceBlockOfIDB(true)?.GetIECPLObject();
                    if (null != iSource)
                    {
                        blockTextBuilder.Append(CreateQuotedName(blockName));
                        blockTextBuilder.Append(" : ");

                        string sourceBlockName = iSource.Name;
                        var namespaceEntity = iSource.GetService<INamespaceEntity>();
                        // With a namespace entity, the source is written as a namespace-relative
                        // or root-qualified path. Without one, it is written as the source block's
                        // plain quoted name.
                        if (namespaceEntity != null)
                        {
                            string entityName = namespaceEntity.EntityName;
                            string entityNamespace = namespaceEntity.Namespace;
                            // Masking of Entityname
                            if (entityName.Contains('$') || entityName.Contains("\""))
                            {
                                // Dollar signs are doubled before quotes are escaped. Reversing
                                // the order would double the $ just inserted before each quote.
                                // Example: a$"b becomes a$$"b, then a$$$"b.
                                entityName = entityName.Replace("$", "$$").Replace("\"", "$\"");
                            }
                            string sourceInstanceDbName = ProcessNameForSourceofDB(m_NamespaceBuilder.Name, entityNamespace, entityName );
                            blockTextBuilder.AppendLine(sourceInstanceDbName);
                        }
                        else
                        {
                            blockTextBuilder.AppendLine(CreateQuotedName(sourceBlockName));
                        }
                    }
                    else
                    {
                        blockTextBuilder.AppendLine(CreateQuotedName(blockName));
                    }
                }
                else
                {
                    blockTextBuilder.AppendLine(CreateQuotedName(blockName));
                }
            }
            else
            {
                blockTextBuilder.AppendLine(CreateQuotedName(blockName));
            }
        }

        /// <summary>
        /// Builds the reference to the source block as seen from the host namespace. Empty host: a
        /// namespaced entity gives "_." + namespace + "." + name, and an unnamespaced one gives the
        /// quoted name. Same namespace, compared case-insensitively: the bare name. Entity nested
        /// under the host: the relative path, e.g. host "A", entity namespace "A.B.C", name "X"
        /// gives "B.C.X". Any other namespace: the "_." root-qualified path.
        /// </summary>
        private string ProcessNameForSourceofDB(string hostNamespace, string entityNamespace, string entityName )
        {
            if (string.IsNullOrEmpty(hostNamespace))
            {
                if (!string.IsNullOrEmpty(entityNamespace))
                {
                    string rootAccess = "_" + ".";
                    return rootAccess  + CreateQuotedNameForKeyword(entityNamespace) + "." + entityName;
                }
                return CreateQuotedName(entityName);
            }

            if (string.Equals(hostNamespace, entityNamespace, StringComparison.InvariantCultureIgnoreCase))
            {
                return entityName;
            }

            // The trailing dot makes the prefix test match whole segments, so namespace "AB.C" is
            // not treated as lying under host "A".
            hostNamespace += ".";

            if (!entityNamespace.StartsWith(hostNamespace, StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrEmpty(entityNamespace))
            {
                string rootAccess = "_" + ".";
                return rootAccess + CreateQuotedNameForKeyword(entityNamespace) + "." + entityName;
            }
            else if (!entityNamespace.StartsWith(hostNamespace, StringComparison.InvariantCultureIgnoreCase))
            {
                // This branch is reached only when the entity namespace is empty, so the name is
                // given root access and quoted.
                return "_" + "." + CreateQuotedName(entityName);
            }

            // Strips the host prefix including its dot, leaving the entity's path relative to the
            // host.
            return (entityNamespace.Substring(hostNamespace.Length) + ".") + entityName;

        }

        /// <summary>
        /// A name is quoted when it contains a space, contains a special character, or is a
        /// restricted symbol in the global scope. Otherwise it is returned unchanged.
        /// </summary>
        private string CreateQuotedName(string inputName)
        {
            bool restrictedSymbol = m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(inputName, RestrictedSymbolsGlobalScope.Instance);

            if (inputName.Contains(' ') || inputName.HasSpecialCharacter() || restrictedSymbol )
            {
                inputName = TypeDataUtilities.QuoteBlockName(inputName);
            }

            return inputName;
        }

        /// <summary>
        /// Unlike CreateQuotedName, this method quotes only restricted symbols. A dotted namespace
        /// is split into parts, and only the restricted parts are quoted before rejoining with
        /// dots. For example, in "A.B" with B restricted, only B is quoted. A single-part name is
        /// quoted whole if it is restricted.
        /// </summary>
        private string CreateQuotedNameForKeyword(string inputName)
        {
            var nameParts = NamespaceUtilities.SplitNamespaceToParts(inputName);

            if (nameParts.Count() > 1)
            {
                var quotedNameparts = new List<string>();
                // Quote the keywords and apppend the "." with each paart to get a complete name
                foreach (string namepart in nameParts)
                {
                    if (m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(namepart,
                        RestrictedSymbolsGlobalScope.Instance))
                    {
                        quotedNameparts.Add(TypeDataUtilities.QuoteBlockName(namepart));
                    }
                    else
                    {
                        quotedNameparts.Add(namepart);
                    }
                }
                inputName = string.Join(".", quotedNameparts);
            }
            else if(m_RestrictedSymbolsDataProvider.IsRestrictedSymbol(inputName, RestrictedSymbolsGlobalScope.Instance))
            {
                inputName = TypeDataUtilities.QuoteBlockName(inputName);
            }

            return inputName;
        }
    }
}
