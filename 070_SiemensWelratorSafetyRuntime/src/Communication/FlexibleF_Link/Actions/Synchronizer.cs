/*
 * Brings the cover blocks of F-communications in line with their UDTs. For each communication it
 * first creates, reuses or relinks the cover schema and regenerates that schema's interfaces. It
 * then deletes a cover instance built for another schema, and finally creates a new instance or
 * renames and renumbers the existing one. One set of already-updated schemata is shared across a
 * run, so a schema used by several communications is generated only once. The single-communication
 * entry point then ensures the schema's code block is know-how protected and locked, even when
 * synchronization throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Common.BlockGeneration;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal class Synchronizer : ActionBase, ISynchronizer
    {
	    /// <summary>
	    /// CPU whose communications the all-communications run walks and sweeps afterwards; the
	    /// single-communication entry point does not use it.
	    /// </summary>
	    private readonly IFCpu m_FCpu;
	    private readonly ICodeBlockCleaner m_CodeBlockCleaner;
	    private readonly IUpdater m_Updater;
	    private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
	    private readonly IRemover m_Remover;
	    

        public Synchronizer(IFCpu fCpu, ICoverGeneratorFactory coverGeneratorFactory, IBlockGenerationService blockGenerationService, ICompileBlockNumbersFinder blockNumbersFinder,
            IFCommunicationModel fCommunicationModel, ICodeBlockCleaner codeBlockCleaner, IUpdater updater, IFailsafeKnowHowProtection failsafeKnowHowProtection, IRemover remover) 
	        : base(coverGeneratorFactory, blockGenerationService, blockNumbersFinder, fCommunicationModel)
        {
	        m_FCpu = fCpu;
            m_CodeBlockCleaner = codeBlockCleaner;
            m_Updater = updater;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
            m_Remover = remover;
            
        }

		/// <summary>
		/// Visits only communications that have a UDT and passes isCompiling as true each time.
		/// Once all are done, the remover deletes cover schemata on the CPU that have no UDT or no
		/// communications.
		/// </summary>
		public void Synchronize(bool synchronizeOnlyWhenUdtIsFCommunicationCompliant)
		{
		    var updatedCoverSchemata = new HashSet<ICommunicationCoverSchema>();      
            foreach (var fCommunication in m_FCpu.FCommunications.Where(t => t.HasUdt))
            {
                Synchronize(fCommunication, updatedCoverSchemata, synchronizeOnlyWhenUdtIsFCommunicationCompliant, true);
            }
            m_Remover.RemoveUnusedCoverBlocks(m_FCpu);
        }

        /// <summary>
        /// Starts with a fresh schema set, always skips non-compliant UDTs and passes isCompiling
        /// as false. The finally block runs even if synchronization fails. An unprotected code
        /// block gets know-how protection, a protected but unlocked block is locked, and a block
        /// that is both is left alone.
        /// </summary>
        public void SynchronizeAndEnsureLockedKhp(IFCommunication fCommunication)
        {
            try
            {
                Synchronize(fCommunication, new HashSet<ICommunicationCoverSchema>(), true, false);
            }
            finally
            {
                if (fCommunication.HasCommunicationCoverSchema)
                {
                    var coverCodeBlock = fCommunication.Schema.GetFBlock<IFCodeBlock>();
                    if (!coverCodeBlock.IsKnowHowProtected)
                    {
                        m_FailsafeKnowHowProtection.SetKnowHowProtection(coverCodeBlock);
                    }
                    else if (!coverCodeBlock.IsLocked)
                    {
                        m_FailsafeKnowHowProtection.LockBlock(coverCodeBlock);
                    }
                }
            }
        }

        /// <summary>
        /// The compliance check stops the run only when the flag asks for it; with the flag false,
        /// a non-compliant UDT is still synchronized. The schema step must come first, because both
        /// instance steps compare against the returned schema and build from it.
        /// </summary>
        private void Synchronize(IFCommunication fCommunication, HashSet<ICommunicationCoverSchema> updatedCoverSchemata, bool synchronizeOnlyWhenUdtIsFCommunicationCompliant, bool isCompiling)
        {
            if (!IsFCommunicationCompliant(fCommunication) && synchronizeOnlyWhenUdtIsFCommunicationCompliant)
                return;

            var coverSchema = CreateOrUpdateSchemata(fCommunication, updatedCoverSchemata, isCompiling);
            DeleteCoverInstanceIfNeeded(fCommunication, coverSchema);
            CreateOrUpdateCoverInstance(fCommunication, coverSchema);
        }

        private bool IsFCommunicationCompliant(IFCommunication fCommunication)
        {
            return fCommunication.HasUdt && fCommunication.Udt.IsFCommunicationCompliant;
        }

        /// <summary>
        /// The generator is disposed when the using block ends, including on the early return. A
        /// communication without a schema, or whose schema no longer matches its UDT and direction,
        /// is relinked; otherwise the generator supplies the current schema unlocked. If the schema
        /// is already in the set, generation is skipped. For example, when two communications share
        /// one UDT and direction, the schema is generated for the first and only returned for the
        /// second.
        /// </summary>
        private ICommunicationCoverSchema CreateOrUpdateSchemata(IFCommunication fCommunication, HashSet<ICommunicationCoverSchema> updatedCoverSchemata, bool isCompiling)
        {
            using (var coverGenerator = CoverGeneratorFactory.CreateCommunicationCoverGenerator(fCommunication, isCompiling))
            {
                ICommunicationCoverSchema coverSchema;

                if (!fCommunication.HasCommunicationCoverSchema || !SchemataMatchesCommunication(fCommunication, fCommunication.Schema))
                {
                    coverSchema = GetOrCreateReLinkedCoverSchema(fCommunication, coverGenerator);
                } else
                {
                    coverSchema = coverGenerator.GetUnlockedCoverSchema();
                }

                if (updatedCoverSchemata.Contains(coverSchema))
                {
                    return coverSchema;
                }

                updatedCoverSchemata.Add(coverSchema);

                coverGenerator.GenerateUserInterface();
                m_Updater.UpdateCoverSchemaName(fCommunication);
                coverGenerator.GenerateSystemAndCodedInterface(coverSchema);

                // Make sure that no outdated compiled code exists before generating the cover
                InvalidateCodeIfNeeded(coverSchema);

                // The unused cover variables have to be removed as the last cover generation step.
                var coverBlock = coverSchema.FBlock;
                // Temp and return sections are excluded from the removal.
                coverBlock.CompileInterface.RemoveUnusedVariables(VariableSections.AllWithoutTempAndReturn, updateDependencies: false);

                return coverSchema;
            }
        }

        /// <summary>
        /// Detaches the communication from its old schema and deletes that schema when no other
        /// communication still uses it, so a changed UDT or direction leaves no orphan behind. It
        /// then unlocks and reuses a matching schema if one exists; otherwise the generator creates
        /// one. Either way, the new link is recorded in the model.
        /// </summary>
        private ICommunicationCoverSchema GetOrCreateReLinkedCoverSchema(IFCommunication fCommunication, IFlexibleF_LinkCoverGenerator coverGenerator)
        {
            if (fCommunication.HasCommunicationCoverSchema)
            {
                var schema = fCommunication.Schema;
                FCommunicationModel.RemoveLinkToCoverSchema(fCommunication);
                if (!schema.FCommunications.Any())
                    schema.Delete();
            }

            ICommunicationCoverSchema coverSchema;
            if (!TryFindCommunicationCoverSchema(fCommunication, out coverSchema))
            {
                coverSchema = coverGenerator.CreateCoverSchema();
            }
            else
            {
                coverGenerator.UnLock(coverSchema);
            }

            FCommunicationModel.AddLinkToCommunicationCoverSchema(fCommunication, coverSchema);
            return coverSchema;
        }

        /// <summary>
        /// Nothing happens when no instance is linked. A linked block the model does not accept as
        /// a valid cover instance is only unlinked, not deleted. A valid instance that has no
        /// schema, or a different one, is deleted before the instance step runs.
        /// </summary>
        private void DeleteCoverInstanceIfNeeded(IFCommunication fCommunication, ICommunicationCoverSchema coverSchema)
        {
            if (!fCommunication.HasCommunicationCoverInstance)
                return;

            if (!FCommunicationModel.LinkedInstanceIsAValidCoverInstance(fCommunication))
            {
                FCommunicationModel.RemoveLinkToCoverInstance(fCommunication);
                return;
            }
            
            if (!fCommunication.Instance.HasCommunicationCoverSchema || !fCommunication.Instance.CommunicationCoverSchema.Equals(coverSchema))
            {
                fCommunication.Instance.Delete();
            }
        }

        /// <summary>
        /// Without a linked instance, a new one is created from the schema. An existing instance
        /// gets its block interface refreshed, keeps its number if that number is in range, and has
        /// its name updated.
        /// </summary>
        private void CreateOrUpdateCoverInstance(IFCommunication fCommunication, ICommunicationCoverSchema coverSchema)
        {
            if (!fCommunication.HasCommunicationCoverInstance)
            {
                DoCreationOfIdb(coverSchema, fCommunication);
            }
            else
            {
                UpdateCommunicationIdbNumberAndBlockInterface(fCommunication);
                m_Updater.UpdateCoverInstanceName(fCommunication);
            }
        }

        private void InvalidateCodeIfNeeded(ICommunicationCoverSchema coverSchema)
        {
            // When the stored code-generation fingerprint differs from a freshly calculated one,
            // the code block's compile signature is reset to 0 and its generated code is deleted;
            // equal fingerprints leave the code untouched.
            if (coverSchema.CodeGenerationBlockInterfaceFingerprint != coverSchema.CalculateNewCodeGenerationUdtFingerPrint())
            {
                var coverCodeBlock = coverSchema.GetFBlock<IFCodeBlock>();
                coverCodeBlock.CompileSignature = 0;
                m_CodeBlockCleaner.DeleteCode(coverCodeBlock);
            }
        }
    }
}
