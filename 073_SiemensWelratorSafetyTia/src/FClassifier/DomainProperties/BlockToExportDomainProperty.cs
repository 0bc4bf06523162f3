using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Domain property for F blocks which are suitable to export.
    /// </summary>
    internal class BlockToExportDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        /// <summary>
        /// Constructor of <see cref="BlockToExportDomainProperty"/>.
        /// </summary>
        /// <param name="failsafeObjectFactory">Factory for functional object model interfaces.</param>
        /// <param name="failsafeDevSetting">Instance containing developer settings.</param>
        public BlockToExportDomainProperty(IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            if (null == failsafeObjectFactory)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            if (null == failsafeDevSetting)
            {
                throw new ArgumentNullException(nameof(failsafeDevSetting));
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FailsafeDevSetting = failsafeDevSetting;
        }

        /// <inheritdoc cref="DomainPropertyBase{T}"/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            return ClassifierResult.HasPropertyOrEquivalence;
        }

        /// <inheritdoc cref="DomainPropertyBase{T}"/>
        protected override object GetValueCore(ICoreObject subject)
        {
            // With local safety client migration active, or for non-F objects, every subject is
            // exportable.
            if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.UseLocalSafetyClientMigration) &&
                m_FailsafeObjectFactory.TryCreate(subject, out IFBlock fBlock))
            {
                var safetyFolders = SafetyFolders(fBlock);

                // Organisation blocks are never exported; other F-blocks are exported when outside
                // all safety folders, or when they are plain or frame instance data blocks.
                return !(fBlock is IFOrganisationBlock) && 
                       (!GetParentFolders(fBlock).Any(t => safetyFolders.Contains(t)) || 
                       IsPlainOrFrameInstanceDataBlock(fBlock));
            }
            return true;
        }

        /// <summary>
        /// Gets all safety folders of the program block folder of the CPU of a block.
        /// </summary>
        /// <param name="fBlock"><see cref="IFBlock"/> whose CPU is used.</param>
        /// <returns>Set of safety folders.</returns>
        private static HashSet<IFolder> SafetyFolders(IFBlock fBlock)
        {
            // Collected into a set so each parent folder lookup is constant time.
            return new HashSet<IFolder>(fBlock.Cpu.ProgamBlockFolder.AllSafetyFolders);
        }

        /// <summary>
        /// Checks if <paramref name="fBlock"/> is a plain or a frame instance data block.
        /// </summary>
        /// <param name="fBlock"><see cref="IFBlock"/>to check.</param>
        /// <returns>True if <paramref name="fBlock"/> is a plain instance data block or a F-frame instance data block, false otherwise.</returns>
        private bool IsPlainOrFrameInstanceDataBlock(IFBlock fBlock)
        {
            // Operator precedence groups this as (instance data block and plain instance data
            // role) or frame instance group, so the frame group check applies to any block type.
            return fBlock is IFInstanceDataBlock && 
                   (fBlock.FBlockExtension.Origin == BlockOrigin.Plain &&
                    fBlock.FBlockExtension.Role == BlockMainRole.InstanceData) ||
                   fBlock.FBlockExtension.Group == BlockGroup.FrameInstance;
        }

        /// <summary>
        /// Gets parent folders of block.
        /// </summary>
        /// <param name="fBlock"><see cref="IFBlock"/> to get parents from.</param>
        /// <returns>Enumeration of parent folders.</returns>
        private IEnumerable<IFolder> GetParentFolders(IFBlock fBlock)
        {
            IFolder parent = fBlock.Folder;
            // The block's own folder is yielded first, then each ancestor up to the root.
            yield return parent;
            while (parent.HasParentFolder)
            {
                parent = parent.ParentFolder;
                yield return parent;
            }
        }
    }
}
