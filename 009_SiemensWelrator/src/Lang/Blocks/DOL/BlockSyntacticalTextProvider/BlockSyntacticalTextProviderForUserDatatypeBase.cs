/*
 * Builds the plain-text source of a user data type: the type and name line, an optional title, a
 * Published attribute line for types in a non-default unit, block information, the comment, the
 * interface and the end of block. All of it is written inside the namespace scope while the idents
 * are loaded.
 */
using System.Text;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    internal class BlockSyntacticalTextProviderForUserDatatypeBase : BlockSyntacticalTextProviderForBlockBase
    {
        public override string SyntacticalText
        {
            get
            {
                StringBuilder stringWriter = new StringBuilder();

                // Idents are loaded for the whole text and released when this scope ends, after
                // the end-of-block text.
                using (IdentManagerStaticHelper.LoadIdents(this.IdentManager))
                {
                    using (WriteNamespace(stringWriter, Namespace))
                    {
                        stringWriter.AppendLine(GetBlockTypeText() + " " + GetNameNamespaceAware());

                        IBlockHeader header = this.Header;
                        if (!string.IsNullOrEmpty(header.Title))
                        {
                            stringWriter.AppendLine("TITLE = " + header.Title);
                        }

                        WriteUdtPublishedState(stringWriter);
                        WriteBlockInformationProperties(stringWriter, header);
                        WriteBlockComment(stringWriter);
                        WriteTextInterface(stringWriter);
                        WriteTextEndBlock(stringWriter);
                    }
                }

                return stringWriter.ToString();
            }
        }

        public BlockSyntacticalTextProviderForUserDatatypeBase(IInternalUserDataType userDataType) : base(userDataType)
        {
        }
        /// <summary>
        /// Writes a brace-wrapped attribute line only for a type whose unit is set and is not the
        /// default unit: ReadWrite access gives { Published := 'TRUE' }, ReadOnly gives { Published
        /// := 'FALSE' }, and any other qualifier writes nothing.
        /// </summary>
        protected void WriteUdtPublishedState(StringBuilder stringWriter)
        {
            
            var lineEnding = string.Empty;
            var unit = this.UnitCodeElement;
            // A null code element or a null unit skips the line.
            if (unit?.Unit != null && !unit.Unit.IsDefaultUnit)
            {
                if (unit.AccessQualifier == Automation.DomainModel.UnitElementAccess.ReadWrite)
                {
                   lineEnding +=" Published := 'TRUE' ";
                }
                else if (unit.AccessQualifier == Automation.DomainModel.UnitElementAccess.ReadOnly)
                {
                   lineEnding +=" Published := 'FALSE' ";
                }

            }

            if (!string.IsNullOrEmpty(lineEnding))
            {
                stringWriter.AppendLine("{" +lineEnding + "}");
            }

        }
    }
}
