/*
 * Base class for building the textual source of a PLC block from the object it wraps. Subclasses
 * implement SyntacticalText and call the protected writers in this order: open the namespace
 * scope, write the header line from GetBlockTypeText and GetNameNamespaceAware, then the
 * attributes, the information properties, the comment and the interface, and finally
 * WriteTextEndBlock inside the namespace scope. Every property reads from the wrapped object,
 * which the constructor requires to be non-null. The only cached state is the general source data.
 * GetUserDefinedAttributes is the hook through which subclasses feed text into the attribute
 * brace.
 */
using Siemens.Welrator.Lang.Blocks.DOMExternal.BlockInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.BlockInterface;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal.Name;
using Siemens.Welrator.Lang.Symbols.DOLExternal.SemanticModel.Type;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Linq;
using System.Text;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.PlcLanguages.TextualInterfaceEditor;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    internal abstract class BlockSyntacticalTextProviderForBlockBase
    {
        /// <summary>
        /// Filled on the first read of GeneralBlockSourceData. Later reads return the same instance
        /// without asking the core object again.
        /// </summary>
        private IGeneralBlockSourceData m_GeneralBlockSourceData;

        protected IIECPLObject IIECPLObject { get; }
        protected ICoreObject CoreObject
        {
            get { return IIECPLObject.CoreObject; }
        }

        protected IIdentManagerExternal IdentManager
        {
            get { return IIECPLObject.IdentManager; }
        }

        protected IWorkingContext BlockWorkingContext
        {
            // Resolved again on every read and not cached, unlike the source data below.
            get { return InternalUtilities.GetLanguageService<IWorkingContext>(IIECPLObject); }
        }

        protected string Name
        {
            get { return IIECPLObject.Name; }
        }

        protected BlockClass Blocktype
        {
            get { return IIECPLObject.Blocktype; }
        }

        protected IBlockHeader Header
        {
            get { return IIECPLObject.Header; }
        }

        protected bool IsKnowHowProtected
        {
            get { return IIECPLObject.IsKnowHowProtected; }
        }

        protected IGeneralBlockSourceData GeneralBlockSourceData
        {
            get
            {
                // Because the null-coalescing assignment only stores the result, a lookup that
                // returns null is repeated on the next access.
                return m_GeneralBlockSourceData ??
                       (m_GeneralBlockSourceData = CoreObject.GetAttributeSet<IGeneralBlockSourceData>());
            }
        }

        protected ISwUnitCodeElement UnitCodeElement
        {
            get { return IIECPLObject.UnitCodeElement; }
        }

        protected IBLBlockInterfaceInternal BlockInterface
        {
            get { return ((IBLBlockInterfaceInternal) IIECPLObject.BlockInterface); }
        }

        protected bool OnlySymbolicAccess
        {
            get { return IIECPLObject.OnlySymbolicAccess; }
        }

        protected INamespaceEntity NamespaceEntity
        {
            // Can be null. Namespace and GetNameNamespaceAware use null-conditional access and
            // fall back to no namespace or to Name.
            get { return IIECPLObject.GetService<INamespaceEntity>(); }
        }

        protected string Namespace
        {
            get { return NamespaceEntity?.Namespace; }
        }

        protected BlockSyntacticalTextProviderForBlockBase(IIECPLObject iIECPLObject)
        {
            // Rejecting null here lets every property dereference the wrapped object without
            // further checks.
            IIECPLObject = iIECPLObject ?? throw new ArgumentNullException("iIECPLObject");
        }

        protected void WriteTextEndBlock(StringBuilder stringWriter)
        {
            if (stringWriter == null)
            {
                throw new ArgumentNullException("stringWriter");
            }
            stringWriter.Append("END_");
            // The keyword is appended to "END_", so a function block ends with
            // "END_FUNCTION_BLOCK".
            stringWriter.AppendLine(GetBlockTypeText());
        }

        /// <summary>
        /// The caller must wrap all remaining output in a using block, so that END_NAMESPACE is
        /// appended after it when the result is disposed. A null or empty namespace writes nothing,
        /// and its disposal appends nothing.
        /// </summary>
        protected IDisposable WriteNamespace(StringBuilder builder, string @namespace)
        {
            if (string.IsNullOrEmpty(@namespace))
            {
                return OnDispose.DoNothing();
            }

            // A namespace that is a restricted symbol is wrapped in double quotes, giving a line
            // like NAMESPACE "name".
            if (BlockWorkingContext.DlcResolver.Get<IRestrictedSymbolsProviderFactory>().CreateInstance().IsRestrictedSymbol(@namespace))
            {
                @namespace = @namespace.SurroundWith(@"""");
            }

            builder.AppendLine("NAMESPACE " + @namespace);

            return OnDispose.Invoke(() => builder.AppendLine("END_NAMESPACE"));
        }

        protected string GetNameNamespaceAware()
        {
            // The namespace entity's own name is preferred over Name, and the chosen name is
            // always quoted.
            return (NamespaceEntity?.EntityName ?? Name).QuoteString();
        }

        /// <summary>
        /// Also used for the END_ keyword, so header and footer always match. Block classes not
        /// listed here throw; a class is read by its model code (a type's Datatype is UDT, a data block's InstanceDataBlock DB).
        /// </summary>
        protected string GetBlockTypeText()
        {
            // The switch works on Blocktype after it has been converted to a block type and back
            // to a class, not on the raw property value.
            switch (Blocktype.ToBlockType().ToBlockClass())
            {
                case BlockClass.OB:
                    return "ORGANIZATION_BLOCK";
                case BlockClass.FB:
                    return "FUNCTION_BLOCK";
                case BlockClass.FC:
                    return "FUNCTION";
                case BlockClass.DB:
                    return "DATA_BLOCK";
                case BlockClass.UDT:
                    return "TYPE";
                case BlockClass.Class:
                    return "CLASS";
                case BlockClass.Method:
                    return "METHOD";
                default:
                {
                    // An unlisted class stops the whole text generation, because both the header
                    // and the END_ line depend on this method.
                    throw new BlockLogicException("Blocktype not handled.");
                }
            }
        }

        /// <summary>
        /// The lines are always written in the order AUTHOR, FAMILY, NAME, VERSION. Empty values
        /// produce no line. Unlike the other three values, the version is never escaped.
        /// </summary>
        protected void WriteBlockInformationProperties(StringBuilder stringWriter, IBlockHeader blockHeaderProperties)
        {
            WriteHeaderProperty(stringWriter, "AUTHOR : ", blockHeaderProperties.Author);
            WriteHeaderProperty(stringWriter, "FAMILY : ", blockHeaderProperties.Family);
            WriteHeaderProperty(stringWriter, "NAME : ", blockHeaderProperties.HeaderName);
            var version = blockHeaderProperties.Version;
            if (!string.IsNullOrEmpty(version))
            {
                stringWriter.Append("VERSION : ");
                stringWriter.AppendLine(version);
            }
        }

        private static void WriteHeaderProperty(StringBuilder stringWriter, string label, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            // A value containing special characters, or one that matches an interface keyword, is
            // escaped by the Simatic rules before it is written after the label.
            if (value.HasSpecialCharacter() || ParserUtilities.IsKeywordInInterface(value))
                value = StringUtils.EscapeStringAccordingToSimaticRules(value);
            stringWriter.Append(label);
            stringWriter.AppendLine(value);
        }

        protected void WriteBlockComment(StringBuilder stringWriter)
        {
            var comment = GeneralBlockSourceData.Comment?.Text;
            if (!string.IsNullOrEmpty(comment))
            {
                // Each comment line becomes its own line with a "//" prefix. A null or empty
                // comment writes nothing.
                foreach (var line in new NewLine().Split(comment))
                {
                    stringWriter.AppendLine("//" + line);
                }
            }
        }

        /// <summary>
        /// Builds a single brace group: the subclass text comes first, then the Published flag. The
        /// "; " separator is used only when the subclass text is non-empty. For example, "
        /// S7_Optimized_Access := 'TRUE' " with read access yields "{ S7_Optimized_Access := 'TRUE'
        /// ; Published := 'TRUE' }". If both parts are empty, no line is written.
        /// </summary>
        protected void WriteUserDefinedAttributes(StringBuilder stringWriter)
        {
            //reason for Udaheader: 
            //the user has the possibility to define UDAs without any namespace and this are written here into the first bracket '{'
            //then there might be namespace UDAs we dont want to influcende by this
            string udaHeader = string.Empty;
            string udaString = string.Empty;
            GetUserDefinedAttributes(ref udaString);
            udaHeader += udaString;
            var unitCodeElement = UnitCodeElement;
            // Published is written only for an element in a non-default unit. Access qualifiers
            // other than the two checked below add nothing.
            if (unitCodeElement?.Unit != null && !(unitCodeElement.Unit.IsDefaultUnit))
            {
                if (unitCodeElement.AccessQualifier == UnitElementAccess.ReadAccess)
                {
                    udaHeader += (string.IsNullOrEmpty(udaString)
                        ? " Published := 'TRUE' "
                        : "; Published := 'TRUE' ");
                }
                else if (unitCodeElement.AccessQualifier == UnitElementAccess.NoReadAccess)
                {
                    udaHeader += (string.IsNullOrEmpty(udaString)
                        ? " Published := 'FALSE' "
                        : "; Published := 'FALSE' ");
                }
            }
            if (!string.IsNullOrEmpty(udaHeader))
            {
                stringWriter.AppendLine("{" + udaHeader + "}");
            }
        }

        protected virtual void WriteTextInterface(StringBuilder stringWriter)
        {
            if (stringWriter == null)
            {
                throw new ArgumentNullException("stringWriter");
            }
            // The interface text comes entirely from the block interface. The cast in the
            // BlockInterface property throws if the interface is not IBLBlockInterfaceInternal.
            BlockInterface.WriteSyntacticalText(stringWriter);
        }

        public abstract string SyntacticalText { get; }

        /// <summary>
        /// The default adds nothing, so without an override only the Published flag can appear in
        /// the brace.
        /// </summary>
        protected virtual void GetUserDefinedAttributes(ref string udaString) { }
    }
}
