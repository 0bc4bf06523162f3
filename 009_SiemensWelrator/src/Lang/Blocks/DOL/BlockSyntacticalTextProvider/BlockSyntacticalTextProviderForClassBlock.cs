/*
 * Produces the textual source of a class block. The output starts with the header, followed by an
 * optional EXTENDS line, the attribute brace, the title, the information properties and the
 * comment. Then come the interface and BEGIN, then the text of each method block, and finally the
 * END_ keyword. All output is written while the ident manager registration and the namespace scope
 * are open. Because this class derives directly from the base, its attributes are fixed optimized
 * access plus the base's Published flag, with no tag-readback attribute.
 */
using Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider.StringFormatting;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Class;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Text;

using Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider.Common;
using Siemens.Welrator.Lang.Blocks.DOMInternal;
using Siemens.Welrator.Lang.Blocks.DOMInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Supplementary;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Platform.Model;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Welrator.Lang.Model.ClassLib;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    internal class BlockSyntacticalTextProviderForClassBlock : BlockSyntacticalTextProviderForBlockBase
    {
        private IClassBlock ClassBlock
        {
            get { return (IClassBlock) IIECPLObject; }
        }

        private IMethodBlockCollection MethodBlocks
        {
            get { return ClassBlock.MethodBlocks; }
        }

        private IClassBlock BaseClass
        {
            get { return ClassBlock.BaseClass; }
        }

        public BlockSyntacticalTextProviderForClassBlock(IClassBlock classBlock)
            : base(classBlock)
        {
        }

        public override string SyntacticalText
        {
            get
            {
                StringBuilder writer = new StringBuilder();
                // The registration uses the mode for different compile units and stays open while
                // every method's text is generated. It is disposed only after END_NAMESPACE has
                // been written.
                using (IdentManager.Register(IdentManagerRegisterMode.LocalNameScopeWorksOnDifferentCu))
                {
                    using (WriteNamespace(writer, Namespace))
                    {
                        //Header
                        writer.AppendLine(GetBlockTypeText() + " " + GetNameNamespaceAware());

                        // Here EXTENDS and the attribute brace come before TITLE, whereas the
                        // code-block writer puts TITLE before the attributes.
                        WriteBaseClass(writer);
                        WriteUserDefinedAttributes(writer);
                        IBlockHeader blockHeaderProperties = Header;
                        //Write the information properties
                        if (!string.IsNullOrEmpty(blockHeaderProperties.Title))
                            writer.AppendLine("TITLE = " + blockHeaderProperties.Title);
                        WriteBlockInformationProperties(writer, blockHeaderProperties);
                        WriteBlockComment(writer);
                        //block interface
                        WriteTextInterface(writer);
                        //block body
                        writer.AppendLine("BEGIN");

                        //write methods
                        foreach (var methodBlock in MethodBlocks)
                        {
                            // Each method text comes from that method's own SyntacticalText and is
                            // preceded by an empty line.
                            writer.AppendLine(Environment.NewLine + methodBlock.SyntacticalText);
                        }

                        // This must stay inside the namespace using block, so that END_CLASS is
                        // followed by END_NAMESPACE and not the other way round.
                        WriteTextEndBlock(writer);
                    }
                }
                
                return writer.ToString();
            }
        }

        private void WriteBaseClass(StringBuilder sb)
        {
            if (BaseClass == null)
            {
                return;
            }
            var baseClassCoreObject = BaseClass.CoreObject;
            // The base class is named by its core object's name in double quotes, with no
            // namespace and no escaping.
            sb.AppendLine("EXTENDS \"" + baseClassCoreObject.GetName() + "\"");
        }

        /// <summary>
        /// Replaces the base hook rather than adding to it, so this value does not depend on
        /// OnlySymbolicAccess.
        /// </summary>
        protected override void GetUserDefinedAttributes(ref string udaString)
        {
            //S7_OnlyOptimizedAccess
            //UDA OnlyOptimizedAccess for ClassBlock is always set. Addressing of ClassBlocks can only handled symbolically.
            udaString += " S7_Optimized_Access := 'TRUE' ";
        }
    }
}
