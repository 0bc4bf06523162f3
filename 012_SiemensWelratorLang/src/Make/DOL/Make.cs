/*
 * Routes compile requests to a make implementation chosen per compile id. Init picks ParallelMake
 * or PhaseMake and stores it under the id. CalculateTotalCompileSize, Compile and Dispose then
 * look that implementation up by the same id, so Init must come first and Dispose last. The other
 * members answer dependency, ordering, library and block-number questions by passing a controller
 * or block to sequencers, resolvers and a make service loaded by name. Callers may also set an
 * active make context, which is held until it is cleared with null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwCn.CPU.ItfIf.IPC;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.BuildSetInfo.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
// The controller's next build level (ProgramInformation.GetNextBuildLevel).
using BasicBuildLevel = Siemens.Welrator.PlcLanguages.BlockLogic.NextBuildLevel;

namespace Siemens.Welrator.Lang.Make.DOL
{
    internal sealed class Make : DlcBase, IMakePrivate, ICompile
    {
        private const string MakeServiceDlc = "Siemens.Simatic.PlcLanguages.PLCrossRef.MakeService";

        public Make()
            : base ()
        { }

        #region Implementation of IMakeInternal

        /// <summary>
        /// Both arguments must be non-null. The link is recorded in the shared block sequencer,
        /// which orders the block relative to the type it depends on.
        /// </summary>
        void IMakeInternal.AddDependency(ICoreObject block, ICoreObject externalType)
        {
            if (block == null)
                throw new ArgumentNullException("block");
            if (externalType == null)
                throw new ArgumentNullException("externalType");

            DataCollection.Tasks.BlockSequencer.AddDependency(block, externalType);
        }

        /// <summary>
        /// Passes the proposed sequence IDs to the shared block sequencer, which places the block
        /// in the sequence.
        /// </summary>
        void IMakeInternal.ResortIntoSequence(ICoreObject block, List<Int32> proposedSeqIDs)
        {
            if (block == null)
                throw new ArgumentNullException("block");
            if (proposedSeqIDs == null)
                throw new ArgumentNullException("proposedSeqIDs");

            DataCollection.Tasks.BlockSequencer.ResortIntoSequence(block, proposedSeqIDs);
        }

        void IMakeInternal.MarkDependentBlocksForMake(ICoreObject block)
        {
            if (block == null)
                throw new ArgumentNullException("block");

            // Always uses a new PhaseMake, whatever implementation Init registered for any compile
            // id.
            var make = new PhaseMake();
            make.MarkDependentBlocksForMake(block);
        }
        #endregion

        #region Implementation of ICompile

        void ICompile.Init(Int32 id, ICommand command, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState, ICompileData compileData, ICompileCommonData compileCommonData)
        {
            if (compileData == null)
                throw new ArgumentNullException("compileData");

            // Parallel make is used only when the main feature toggle is on and the PLC behind
            // compileData.CompileBase supports it. If either check fails, PhaseMake is used.
            var parallelMakeEnabled = FeatureToggles.FeatureBuildParallelCompile.IsMainFeatureEnabled() && MakeUtilities.IsPLCWithPMSupport(compileData.CompileBase);
            
            ICompile makeImpl;
            if(parallelMakeEnabled)
                makeImpl = new ParallelMake();
            else
                makeImpl = new PhaseMake();

            // The implementation is registered under the id before its own Init runs. Later calls
            // that carry this id reach it through GetMakeImplementation.
            m_MakeImplementations[id] = makeImpl;
            makeImpl.Init(id, command, messagePathFactory, domainServiceProcessState, compileData, compileCommonData);

            PreloadDlcs();
        }

        /// <summary>
        /// Always reports true; the actual size is computed by the implementation registered for
        /// the id.
        /// </summary>
        bool ICompile.CanCalculateTotalCompileSize(Int32 id)
        {
            return true;
        }

        Int64 ICompile.CalculateTotalCompileSize(Int32 id)
        {
            return GetMakeImplementation(id).CalculateTotalCompileSize(id);
        }

        CompileReturnValue ICompile.Compile(Int32 id)
        {
            var impl = GetMakeImplementation(id);
            return impl.Compile(id);
        }

        void ICompile.Dispose(Int32 id)
        {
            // The implementation is fetched before its entry is removed, so it can still be
            // disposed. Afterwards the id no longer maps to anything.
            var impl = GetMakeImplementation(id);
            m_MakeImplementations.Remove(id);
            impl.Dispose(id);
        }

        private ICompile GetMakeImplementation(Int32 id)
        {
            return m_MakeImplementations[id];
        }

        #endregion

        private void PreloadDlcs()
        {
        }
        
        #region I/O methods

        public void SetCurrentMakeContext(IMakeContext makeContext)
        {
            // A non-null context can only be set while none is active. Passing null clears the
            // context. For example, setting a, then b, throws; setting a, then null, then b,
            // succeeds.
            if( makeContext != null && m_MakeContext != null)
                throw new NotSupportedException("Cannot not rewrite an active make context!");
            m_MakeContext = makeContext;
        }

        public IMakeContext CurrentContext
        {
            get { return m_MakeContext; }
        }

        #endregion

        #region IMake Members

        public ICollection<ICoreObject> GetAllBlocksInOptimalExportOrder(VELVOTROInfo plc)
        {
            if (plc == null)
                throw new ArgumentNullException("plc");

            ICoreObject projectCoreObject = plc.ControllerTarget;

            // The make service is loaded by name and initialized with the controller target before
            // it is queried.
            var makeService = WorkingContext.LoadDlc<IMakeService>(MakeServiceDlc);
            makeService.Initialize(projectCoreObject);

            // Calls GetAllBlocksForRebuild with both flags false and copies each returned block's
            // CoreObject into a new list.
            return makeService.GetAllBlocksForRebuild(projectCoreObject, false, false).Select(b => b.CoreObject).ToList();
        }

        public ICollection<ICoreObject> SortBlocksByDependency(IList<ICoreObject> scopeObjects)
        {
            // A null or empty list returns an empty array without loading the make service.
            if (scopeObjects == null || scopeObjects.Count == 0)
                return new ICoreObject[0];

            // The project comes from the first object's target, so the whole list is sorted
            // against that one project.
            ICoreObject project = scopeObjects[0].GetTarget();
            var makeService = WorkingContext.LoadDlc<IMakeService>(MakeServiceDlc);
            makeService.Initialize(project);
            return new ReadOnlyCollection<ICoreObject>(makeService.SortBlocksToCompile(scopeObjects));
        }

        #endregion

        bool IMakeInternal.HasLibChangedSinceLastCompile(VELVOTROInfo plc)
        {
            if (plc == null)
                throw new ArgumentNullException("plc");

            return DataCollection.Tasks.LibraryBlocksUpdater.HasLibVersionChangedSinceLastCompile(plc, false);
        }

        IInterfaceDependencies IMakeInternal.GetInterfaceDependencies(VELVOTROInfo plc)
        {
            if (plc == null)
                throw new ArgumentNullException("plc");

            // A sequence count below zero, an existing sequence 65535, or a next build level of
            // Release or higher yields null. For example, a count of 3, no sequence 65535 and a
            // level below Release returns new InterfaceDependencies(plc).
            var sequenceCount = plc.ControllerTarget.GetMakeSequenceCount();
            var containsSeq65535 = MakeUtil.ExistSeq(plc, 65535);
            var prevFeatureBuildLevel = ProgramInformation.GetNextBuildLevel(plc);
            var nothingToDepend = (sequenceCount < 0 || containsSeq65535 || prevFeatureBuildLevel >= BasicBuildLevel.Release);
            return nothingToDepend 
                ? null 
                : new InterfaceDependencies(plc);
        }

        IDuplicateResolverBeforeDownload IMakeInternal.GetDuplicateResolverForCheckBeforeDownload(VELVOTROInfo plc, int blockCount)
        {
            if (plc == null)
                throw new ArgumentNullException("plc");

            // A new resolver is created on each call, sized by blockCount.
            return new DataCollection.Tasks.DuplicateNumbersResolver(plc, blockCount);
        }

        BlockNumberError IMakeInternal.IsBlockNumberCausingError(VELVOTROInfo plc, Types.DOLExternal.TypeSystem.BlockClass blockClass, int numValue, bool blockAlreadyCreated)
        {
            if (plc == null)
                throw new ArgumentNullException("plc");

            return AutoNumberUtil.IsBlockNumberCausingError(plc, blockClass, numValue, blockAlreadyCreated);
        }

        /// <summary>
        /// Maps each compile id to the implementation chosen for it in Init.
        /// </summary>
        private readonly PEDictionary<Int32, ICompile> m_MakeImplementations = new PEDictionary<Int32, ICompile>();
        /// <summary>
        /// The active make context, or null when none is set.
        /// </summary>
        private IMakeContext m_MakeContext;
    }
}
