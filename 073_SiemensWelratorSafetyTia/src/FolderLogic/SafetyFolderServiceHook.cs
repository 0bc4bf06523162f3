/*
 * Provides clipboard data when a safety folder is copied or cut. It walks the folder's BlocksDeep,
 * keeps the IFBlock entries, and for each one that CheckForAttachedBlocks accepts calls
 * AttachCodedBlock to add data to the formatter cache. Copy and cut follow the same path. The
 * folder wrapper is rebuilt from its encapsulated core object whenever it has become invalid.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Common.Programming;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FolderLogic
{
    internal sealed class SafetyFolderServiceHook : ProgrammingLogic, IFolderCopyHook, IClipboardSource, IFolderCutHook
    {
        private IFolder m_Folder;

        public SafetyFolderServiceHook(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory,
            IFailsafeDevSetting failsafeDevSetting,
            IPlainCodedLinkLogic plainCodedLinkLogic,
            ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
            : base(failsafeObjectFactory, failsafeDevSetting, plainCodedLinkLogic, codedCorrectionLinkLogic)
        {
            // Create is used once here, while the Folder property uses TryCreate to rebuild the
            // wrapper on later access.
            m_Folder = FailsafeObjectFactory.Create<IFolder>(coreObject);
        }

        private IFolder Folder
        {
            get
            {
                // A valid wrapper is returned unchanged. Otherwise TryCreate replaces m_Folder
                // through the out parameter, and a failed rebuild throws.
                if (!m_Folder.IsValid && !FailsafeObjectFactory.TryCreate(m_Folder.ExtractEncapsulatedCoreObject(), out m_Folder))
                {
                    throw new InvalidOperationException("Can not create IFolder from provided core object.");
                }
                return m_Folder;
            }
        }

        public void ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        {
            if (formatterCache == null)
            {
                throw new ArgumentNullException("formatterCache");
            }

            AttachAllRelevantBlocks(formatterCache);
        }

        public void ProvideCutData(IFormatterCache formatterCache, bool byRef)
        {
            if (formatterCache == null)
            {
                throw new ArgumentNullException("formatterCache");
            }

            AttachAllRelevantBlocks(formatterCache);
        }

        public DragDropEffects DoBeginDrag(IFormatterCache formatterCache)
        {
            throw new NotImplementedException("Found previously unused forward.");
        }

        public bool CanCut { get { return false; } }

        public bool CanCopy { get { return false; } }

        private void AttachAllRelevantBlocks(IFormatterCache formatterCache)
        {
            // OfType keeps only IFBlock entries, so other block kinds under the folder are never
            // checked or attached.
            foreach (var fBlock in Folder.BlocksDeep.OfType<IFBlock>())
            {
                if (CheckForAttachedBlocks(fBlock))
                {
                    AttachCodedBlock(formatterCache, fBlock);
                }
            }
        }
    }
}
