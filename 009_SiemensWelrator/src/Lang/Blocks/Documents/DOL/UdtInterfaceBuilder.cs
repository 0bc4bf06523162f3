using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using System;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// A UDT specific implementation of the <see cref="IecplObjectInterfaceBuilder"/>
    /// </summary>
    internal class UdtInterfaceBuilder : IecplObjectInterfaceBuilder
    {
        private readonly NamespaceBuilder m_NamespaceBuilder;

        /// <summary>
        /// Initializes a new instance of the <see cref="IecplObjectInterfaceBuilder"/> class.
        /// </summary>
        /// <param name="businessLogicObject">Represents businessLogicObject containing udt.</param>
        /// <param name="splDocumentFactory">Represents spl document factory.</param>
        internal UdtInterfaceBuilder(IIECPLObject businessLogicObject, ISplDocumentFactory splDocumentFactory)
            : base(businessLogicObject, splDocumentFactory)
        {
            m_NamespaceBuilder = new NamespaceBuilder(businessLogicObject);
        }

        /// <summary>
        /// Processes UDT core object and constructs content for UDT members e.g. Variables, data types, default values etc.
        /// </summary>
        /// <param name="resourceDocumentContent">Indicates node containing resource content.</param>
        /// <returns>String containing interface section of the UDT object.</returns>
        public override string PrepareContent(IResourceDocumentContent resourceDocumentContent)
        {
            StringBuilder retVal = new StringBuilder();

            // Members are written in the order DataView gives them, with one text section appended
            // for each member.
            foreach (IMember member in DataView)
            {
                retVal.Append(ProcessMember(member, resourceDocumentContent));
            }

            return retVal.ToString();
        }

        /// <summary>
        /// Processes the given <paramref name="member"/> to construct its content.
        /// </summary>
        /// <param name="member">Specifies the member under current process iteration.</param>
        /// <param name="resourceDocumentContent">Indicates node containing resource content.</param>
        /// <returns>Constructed member content as a string.</returns>
        private StringBuilder ProcessMember(IMember member, IResourceDocumentContent resourceDocumentContent)
        {
            // Member lines sit two levels deep, or three when wrapped in a namespace. This keeps
            // them one level below the "name : STRUCT" line written by UdtDirector.
            return SplDocumentFactory.GetSplInterfaceMemberContentBuilder(BusinessLogicObject).ProcessMember(member, resourceDocumentContent, m_NamespaceBuilder.IsNamespaceEmpty ? 2 : 3, false);
        }
    }
}
