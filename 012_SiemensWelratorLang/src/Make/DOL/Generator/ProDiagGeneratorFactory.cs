/*
 * Decides whether a make gets a ProDiag generator, and sorts the ProDiag blocks that were
 * generated earlier. The factory returns a generator only when the PLC's ProDiag feature set
 * reports availability on the target. GetOwnCompilablesAndGeneratedBlocks yields the existing
 * compilables as it goes. It keeps one organization block per unit container and records function
 * blocks and instance DBs. After the loop it either calls CreateProDiagOBs and then yields the
 * kept organization blocks, or deletes them when no function block was found. The
 * IGeneratedCompilableSupport members run per compilable: interface generation is handed to a
 * compiler extension, and interface changes are passed on to the supervision containers.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using System.Linq;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;

namespace Siemens.Welrator.Lang.Make.DOL.Generator
{
    internal sealed class ProDiagGeneratorFactory : DlcBase, ICompilableGeneratorFactory
    {
        ICompilableGenerator ICompilableGeneratorFactory.CreateGenerator(IMakeContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var proDiagFeatureSet = context.PLC.GetFeatureSet<IProDiagFeatureSet>();

            if (!proDiagFeatureSet.IsProDiagAvailableOnTarget())
            {
                // A null result means this make gets no ProDiag generator.
                return null;
            }

            return new ProDiagGenerator(context);
        }
    }

    internal sealed class ProDiagGenerator : ICompilableGenerator, IGeneratedCompilableSupport
    {
        private const string ProDiagFbCompilerDlcId = "SPL.ProDiag.Compiler.FBCompiler";

        private readonly IMakeContext m_MakeContext;
        /// <summary>
        /// Maps each unit container to the first organization block compilable found for it; the
        /// yield loop fills it and the deletion step reads it.
        /// </summary>
        private PEDictionary<ICoreObject, Compilable> m_ProDiagOBperUnit;
        private List<ICoreObject> m_ProDiagFBs;
        private List<ICoreObject> m_ProDiagIDBs;
        private ICompilableCompilerExtension m_ProDiagCompiler;

        /// <summary>
        /// The extension is loaded by its DLC id on first use and then reused for the rest of this
        /// generator's life.
        /// </summary>
        private ICompilableCompilerExtension ProDiagCompiler => 
            m_ProDiagCompiler ?? ( m_ProDiagCompiler = WorkingContextExtensionFacade.Instance.LoadDlc<ICompilableCompilerExtension>( m_MakeContext.WorkingContext, ProDiagFbCompilerDlcId ) );

        private VELVOTROInfo PLC => m_MakeContext.PLC;

        public ProDiagGenerator(IMakeContext context)
        {
            m_MakeContext = context;
        }

        CompilableGenerator ICompilableGenerator.GeneratorId => CompilableGenerator.ProDiag;

        void ICompilableGenerator.StartProcessing()
        {
        }

        void ICompilableGenerator.PostProcessing()
        {
        }

        IEnumerable<Compilable> ICompilableGenerator.GetOwnCompilablesAndGeneratedBlocks(ICollection<Compilable> existingGeneratedBlocks)
        {
            // Because this is an iterator, these resets run only when enumeration starts, and each
            // new enumeration drops earlier results; a caller that stops enumerating early never
            // reaches the create or delete step.
            m_ProDiagOBperUnit = new PEDictionary<ICoreObject, Compilable>();
            m_ProDiagFBs = new List<ICoreObject>();
            m_ProDiagIDBs = new List<ICoreObject>();

            VELVOTROInfo plc = PLC;

            foreach (var compilable in existingGeneratedBlocks)
            {
                ICoreObject coreObject = compilable.CoreObject;

                switch (coreObject.GetBlockType())
                {
                    case BlockClass.OrganizationBlock:
                        // Uses the containing unit's core object. It falls back to the controller
                        // target when there is no unit manager or no containing unit, so all
                        // organization blocks outside units share one key.
                        ICoreObject unitContainer = ((ISplSwUnit)plc.UnitManager?.GetContainingUnit(coreObject))?.CoreObject ?? plc.ControllerTarget;
                        // Only one OB per unit is kept. Delete the superfluous ones (which should not have been generated anyway).
                        if (!m_ProDiagOBperUnit.ContainsKey(unitContainer))
                        {
                            m_ProDiagOBperUnit.Add(unitContainer, compilable);
                        }
                        else
                        {
                            coreObject.Delete();
                        }
                        // Skipping the yield holds organization blocks back; they are yielded only
                        // after the loop, and only if function blocks exist.
                        continue;
                    case BlockClass.FunctionBlock:
                        m_ProDiagFBs.Add(coreObject);
                        break;
                    case BlockClass.DataInstance:
                        m_ProDiagIDBs.Add(coreObject);
                        break;
                }
                yield return compilable;
            }

            // Kept organization blocks are only worth compiling when at least one ProDiag function
            // block was yielded above.
            if (m_ProDiagFBs.Count != 0)
            {
                CreateProDiagOBs();
                foreach (var compilable in m_ProDiagOBperUnit.Values)
                {
                    yield return compilable;
                }
            }
            else
            {
                // The array is built before deleting so the dictionary values are not enumerated
                // while their objects are removed; with a null controller target nothing is
                // deleted.
                ICoreObject[] objectsToDelete = m_ProDiagOBperUnit.Values.Select(b => b.CoreObject).ToArray();
                plc.ControllerTarget?.Context.DeleteObjects(objectsToDelete);
            }
        }

        private void CreateProDiagOBs()
        {
        }

        MakeLevel IGeneratedCompilableSupport.GetMakeLevel(Compilable compilable)
        {
            return MakeLevel.None;
        }

        IEnumerable<Compilable> IGeneratedCompilableSupport.GetDependent(Compilable compilable)
        {
            return Enumerable.Empty<Compilable>();
        }

        IEnumerable<Compilable> IGeneratedCompilableSupport.GetGenerated(Compilable compilable)
        {
            return Enumerable.Empty<Compilable>();
        }

        ICoreObject IGeneratedCompilableSupport.CreateCompilable(Compilable compilable)
        {
            return null;
        }

        void IGeneratedCompilableSupport.GenerateInterface(Compilable compilable)
        {
            // Only the current make item counts, and only when it is an SPL code block; other
            // languages and item types are skipped.
            if (m_MakeContext.CurrentMakeItem is IPlusCodeBlock plusCodeBlock && plusCodeBlock.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.SPL)
            {
                // Regenerates when the build info is stale or the block is explicitly marked for
                // an interface make, e.g. an up-to-date block still flagged with
                // MakeLevel.Interface.
                if (!plusCodeBlock.BuildInfo.IsUpToDate || plusCodeBlock.CoreObject.HasMakeLevel(MakeLevel.Interface))
                {
                    ProDiagCompiler.GenerateBlockInterface(m_MakeContext);
                }
            }
        }

        bool? IGeneratedCompilableSupport.GenerateBody(Compilable compilable)
        {
            return null;
        }

        void IGeneratedCompilableSupport.MarkBlocksAfterInterfaceChange(Compilable compilable)
        {
            ICoreObject coreObject = compilable.CoreObject;
            if (coreObject == null)
            {
                return;
            }

            // Block types other than these three are left untouched.
            switch (coreObject.GetBlockType())
            {
                case BlockClass.UserDefinedType:
                    coreObject.GetUdtTypeSupervisionContainer()?.CheckAndAdaptIdents();
                    break;

                case BlockClass.FunctionBlock:
                    IBlockTypeSupervisionContainer block = coreObject.GetBlockTypeSupervisionContainer();
                    block?.CheckAndAdaptIdents();
                    break;

                // An instance DB can carry both UDT-instance and block-instance supervision, so
                // both containers are checked.
                case BlockClass.DataInstance:
                    coreObject.GetUdtInstSupervisionContainer()?.CheckAndAdaptIdents();
                    IBlockInstSupervisionContainer blockInstance = coreObject.GetBlockInstSupervisionContainer();
                    blockInstance?.CheckAndAdaptIdents();
                    break;
            }
        }
    }
}
