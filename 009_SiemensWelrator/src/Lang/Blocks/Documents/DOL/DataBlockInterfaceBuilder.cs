/*
 * Writes the member declarations of a data block by walking the top-level entries of the inherited
 * DataView. Each chosen entry is delegated to the SPL interface member content builder from the
 * factory. Sections are emitted for every block class except DataBlockClassLib. The first entry
 * that is not a section is emitted and ends the walk. Nesting depth is 1 outside a namespace and 2
 * inside one.
 */
using System.Text;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class DatablockInterfaceBuilder : IecplObjectInterfaceBuilder
    {
        private readonly NamespaceBuilder m_NamespaceBuilder;

        internal DatablockInterfaceBuilder(IIECPLObject businessLogicObject, ISplDocumentFactory splDocumentFactory) : base(businessLogicObject, splDocumentFactory)
        {
            m_NamespaceBuilder = new NamespaceBuilder(businessLogicObject);
        }

        public override string PrepareContent(IResourceDocumentContent resourceDocumentContent)
        {
            StringBuilder splContent = new StringBuilder();

            foreach (IMember member in this.DataView)
            {
                if (member.IsSection)
                {
                    // For DataBlockClassLib blocks, section entries are skipped entirely, so only
                    // the first non-section entry can produce output.
                    if(this.BusinessLogicObject.Blocktype != BlockClass.DataBlockClassLib)
                    {
                        splContent.Append(ProcessSection(member, resourceDocumentContent));
                    }
                }
                else
                {
                    splContent.Append(ProcessSection(member, resourceDocumentContent));
                    // The loop stops after the first non-section entry, so any entries that follow
                    // it are never written.
                    break;
                }
            }

            return splContent.ToString();
        }

        private StringBuilder ProcessSection(IMember memberContainer, IResourceDocumentContent resourceDocumentContent)
        {
            // A new member content builder is requested from the factory on every call. The depth
            // argument is 2 when the block sits in a namespace and 1 otherwise.
            return this.SplDocumentFactory.GetSplInterfaceMemberContentBuilder(this.BusinessLogicObject).ProcessMember(memberContainer, resourceDocumentContent, m_NamespaceBuilder.IsNamespaceEmpty ? 1 : 2, false);
        }
    }
}
