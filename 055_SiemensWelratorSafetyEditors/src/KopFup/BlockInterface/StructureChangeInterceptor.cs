/*
 * Intercepts the creation of interface members for one block. When the new member's parent is a
 * section member and IsMainSafety refuses that section for the block, creation is answered with
 * that error. All other cases return ClientInfo.NotHandled.
 */
using System;
using Siemens.Welrator.Safety.Editors.KopFup.BlockInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    internal class StructureChangeInterceptor : ExtensionBase, IStructureChangeInterceptorExtension
    {
        private readonly ICoreObject m_Block;

        #region CTORs
        public StructureChangeInterceptor(ICoreObject block)
        {
            m_Block = block ?? throw new ArgumentNullException("block");
        }
        #endregion

        public ClientInfo InterceptMemberCreation(IMemberContainer parent, int index, CreationParameters creationParams)
        {
            IMember parentMember = parent as IMember;
            // Only members created directly under a section are checked; a parent that is not a
            // section member falls through to NotHandled.
            if (parentMember != null && parentMember.IsSection && IsMainSafety(m_Block, parentMember.Section, out ClientInfo clientInfo))
            {
                return clientInfo;
            }
            return ClientInfo.NotHandled;
        }
    }
}
