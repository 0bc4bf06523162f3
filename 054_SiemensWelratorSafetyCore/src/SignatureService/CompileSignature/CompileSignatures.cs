namespace Siemens.Welrator.Safety.Core.SignatureService.CompileSignature {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// This class of the failsafe object serivce determines the compile signature and returns it to the caller
    /// </summary>
    internal class CompileSignatures : ICompileSignatures {
        #region fields

        /// <summary>
        /// The determination that is responsible for calculating the signatures
        /// </summary>
        private IFSignatureDetermination m_Determination;

        /// <summary>
        /// Flag indicating whether this object is disposed
        /// </summary>
        private bool m_Disposed;

        #endregion

        /// <summary>
        ///    Initializes a new instance of the <see cref="CompileSignatures" /> class. 
        ///    IsDisposed is reset (has a different value than true).
        /// </summary>
        /// <param name="compileSignatureBlFactory">The compile signature bl factory.</param>
        /// <param name="failsafeDevSetting">Specification and Activation of Developer Settings</param>
        /// <exception cref="System.ArgumentNullException">
        /// If the parameter compileSignatureBlFactory is null
        /// If the parameter failsafeDevSetting  is null
        /// </exception>
        /// ReSharper disable once UnusedMember.Global
        public CompileSignatures(
            ICodedFunctionalSignatureBlFactory compileSignatureBlFactory, IFailsafeDevSetting failsafeDevSetting) {
            this.BlFactory = compileSignatureBlFactory
                             ?? throw new ArgumentNullException(nameof(compileSignatureBlFactory));
            FailsafeDevSetting = failsafeDevSetting
                                 ?? throw new ArgumentNullException(nameof(failsafeDevSetting));

            // This sets a static switch, so the latest instance created decides debug output for
            // the whole process.
            FunctionalSignature.FSDebug.EnableWriteDebugMessages = FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.WriteDebugFiles);
        }


        /// <summary>
        /// Gets the bl factory.
        /// </summary>
        private ICodedFunctionalSignatureBlFactory BlFactory { get; set; }

        /// <summary>
        /// Gets the failsafe dev setting.
        /// </summary>
        private IFailsafeDevSetting FailsafeDevSetting { get; }

        /// <summary>
        /// This method calculates the compile signatures for a whole primary tree
        /// </summary>
        /// <param name="codedTree">The coded Tree of the F-CPU</param>
        /// <param name="preProtectRun">The pre protect run</param>
        /// <returns>
        /// An enumeration of key value pairs that contain the compile signature value per code block
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// If the parameter codedTree is null
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">
        /// This object is already disposed.
        /// </exception>
        public IDictionary<IFCodeBlock, ulong> Calculate(ICodedTree codedTree, bool preProtectRun) {
            if(codedTree == null) {
                throw new ArgumentNullException(nameof(codedTree));
            }

            CheckForDisposed();

            // The coded tree has to be set on the factory before any of the parts below are
            // requested from it.
            this.BlFactory.SetCodedTree(codedTree);

            IFETreeCreator treeCreator = this.BlFactory.GetTreeCreator(
              this.BlFactory.GetDependencyResolution<IFCodedSourceElement, IInterfaceParameter>(),
              this.BlFactory.GetBlockParser());

            ISourceAnalyzer sourceAnalyzer = this.BlFactory.GetSourceAnalyzer(treeCreator, codedTree, preProtectRun);


            this.m_Determination?.Dispose();
            this.m_Determination = this.BlFactory.GetFSignatureDetermination(sourceAnalyzer, codedTree);

            // When no signature is determined, the result is an empty dictionary rather than null.
            if(m_Determination.DetermineSignature(FSignatureTypeGroup.CompileSignature, out IFProgramFETree compileSignatureParticipants)) {
                // The debug file name is built from the CPU name plus "_CS_PreProtectRun" or
                // "_CS_PostProtectRun".
                SerializeFeTree(compileSignatureParticipants, codedTree.FCpu.Name + "_CS_" + (preProtectRun? "PreProtectRun":"PostProtectRun"));

                IDictionary<IFCodeBlock, ulong> blockCompileSignatures
                    = GetBlockCompileSignatures(compileSignatureParticipants);

                IDictionary<IFCodeBlock, ulong> storedCompileSignatures
                    = GetStoredCompileSignatures((IUsedBlockWithoutCompileSignatureCalculationNeededProvider)sourceAnalyzer);

                // ToDictionary throws ArgumentException if a block shows up both as calculated and
                // as stored.
                return blockCompileSignatures.Concat(storedCompileSignatures).ToDictionary(t => t.Key, v => v.Value);
            }

            return new Dictionary<IFCodeBlock, ulong>();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            // A second call does nothing. The factory is disposed here, so the object cannot be
            // used again.
            if(!m_Disposed) {
                m_Disposed = true;

                if(m_Determination != null) {
                    m_Determination.Dispose();
                    m_Determination = null;
                }

                if(BlFactory != null) {
                    this.BlFactory.Dispose();
                    BlFactory = null;
                }
            }
        }

        private void SerializeFeTree(IFProgramFETree fProgramFeTree, string baseName) {
            // The tree is written out only when the developer setting is active, and otherwise
            // this does nothing.
            if(FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SerializeFeTree)) {
                this.BlFactory.GetFETreeSerializer()
                    .Serialize<IFCodedSourceElement>(
                        fProgramFeTree, baseName, true, FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.WriteDebugFiles),
                        FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SerializeFeTreePEF));
            }
        }

        private IDictionary<IFCodeBlock, ulong> GetBlockCompileSignatures(IFProgramFETree fProgramFeTree) {
            IDictionary<IFCodeBlock, ulong> blockSignatures = new Dictionary<IFCodeBlock, ulong>();

            foreach(IRuntimegroupFETree runtimegroup in fProgramFeTree) {
                foreach(IFobFunctionalElement child in runtimegroup) {
                    foreach(ICompileSignatureCodeBlockFunctionalElement feChild in
                        child.OfType<ICompileSignatureCodeBlockFunctionalElement>()) {
                        if(feChild.FBlock is IFCodeBlock codeblock) {
                            // Indexer assignment is used, so if a block appears in several places
                            // the last signature found wins.
                            blockSignatures[codeblock] =
                                feChild.GetFElementFSignature(FSignatureType.CompileSignature).SignatureValue
                                    .GetValue<ulong>();
                        }
                    }
                }
            }

            return blockSignatures;
        }

        private IDictionary<IFCodeBlock, ulong> GetStoredCompileSignatures(IUsedBlockWithoutCompileSignatureCalculationNeededProvider sourceAnalyzer) {
            var storedSignatures = new Dictionary<IFCodeBlock, ulong>();

            // Nothing is added until the analyzer reports that it has determined these blocks.
            if(sourceAnalyzer.UsedBlockWithoutCompileSignatureCalculationNeededDetermined) {
                /* The compile signature of used block without its own processing are added to the return collection.
                     * For these blocks the compile signature are already stored in the existing f-program compared to the other block.
                     */
                foreach(IFCodeBlock codeblock in sourceAnalyzer.UsedBlockWithoutCompileSignatureCalculationNeeded) {
                    // Add throws if the same block is listed twice.
                    storedSignatures.Add(codeblock, codeblock.CompileSignature);
                }
            }

            return storedSignatures;
        }

        /// <summary>
        /// Checks for disposed and throws exception
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">
        /// If this is disposed
        /// </exception>
        private void CheckForDisposed() {
            if(m_Disposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
