/*
 * Sets up the compiler extension's services and supplies the compiler with a cover-block task and
 * a pre-compile check. When the extension is attached, each interface is bound either to a service
 * key or to a concrete implementation type. Each private property resolves its service again on
 * every read, so a service must be registered before it is used. GetCoverBlockTasks resets the
 * CPU's client supplement and returns one response task built from those services. DoPreCompile
 * runs a client consistency pre-check only when the compile selection covers the whole CPU or its
 * program blocks folder.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.OpcUa.Base.Compile;
using Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Client.Generic;
using Dlcs = Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;

using Siemens.Welrator.Safety.Compiler.Plus;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile {
    /// <summary>
    /// WELRATOR Safety OPC UA Compiler DLC.
    /// </summary>
    internal class ClientCompilerExtension : AbstractDlc, ISafetyCompilerExtension {
        #region life cycle

        /// <summary>
        /// Constructor.
        /// </summary>
        private ClientCompilerExtension() {
        }
        #endregion life cycle

        #region Overrides of DLC

        /// <inheritdoc />
        protected override void OnPostAttach() {

            // Overloads with a string argument bind the interface to a service registered under
            // that key. Overloads with two type arguments bind it to the named implementation
            // class.
            Register<IClientFactory>("Siemens.Welrator.Safety.OpcUa.Client.ClientFactory");

            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");

            Register<IFFrameMakeFactory, FFrameMakeFactory>();
            Register<ICompilerFlagService>(Dlcs.CompilerFlagService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IDslInstructionParser>(Dlcs.DslInstructionParser);
            Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
            Register<IFMakeBlFactory, FMakeBlFactory>();
            Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");

        }

        /// <inheritdoc />
        public IEnumerable<ICreateCoverBlocksTask> GetCoverBlockTasks(IFProgram fProgram, IList<IPlainTree> plainTrees) {
            if (fProgram == null) {
                throw new ArgumentNullException("fProgram");
            }

            // The CPU's client supplement is reset before the task is built, so this compile run
            // starts from reset supplement state.
            fProgram.FCpu.GetClientSupplement().Reset();

            // The returned list always holds exactly one task, the consumer response task.
            return new List<ICreateCoverBlocksTask>() { CreateConsumerResponseTask(fProgram, plainTrees) };
        }

        private ICreateCoverBlocksTask CreateConsumerResponseTask(IFProgram fProgram, IList<IPlainTree> plainTrees) {
            // Every property argument here resolves its service afresh. FailsafeKnowHowFactory is
            // resolved twice, and its LibraryKnowHowPlus is read twice for the two arguments that
            // need it.
            return new FOpcUaResponseTask(fProgram, BlockService, plainTrees, FFrameMakeFactory,
                 new ConsumerCoverCodedTreeRegistration(CompilerFlagService),
                 new CodedIdentificationRelevanceDeterminer(FailsafeKnowHowFactory.LibraryKnowHowPlus),
                 InterfaceCommonFactory.CreateDataMemberResolver(),
                 DslInstructionParser,
                 FMakeBlFactory.GetPlainCodedVariableConventions(),
                 FailsafeKnowHowFactory.LibraryKnowHowPlus.BlockInterfaceMemberInformations,
                 ProductExtender.Get<IDslExtension>()
                );
        }
        #endregion Overrides of DLC

        #region private properties

        /// <summary>
        /// None of these properties caches its service; each read calls Resolve. They depend on the
        /// bindings made in OnPostAttach.
        /// </summary>
        private IClientFactory ClientFactory {
            get {
                return Resolve<IClientFactory>();
            }
        }

        private IBlockService BlockService {
            get { return Resolve<IBlockService>(); }
        }

        private IFFrameMakeFactory FFrameMakeFactory {
            get { return Resolve<IFFrameMakeFactory>(); }
        }

        private ICompilerFlagService CompilerFlagService {
            get { return Resolve<ICompilerFlagService>(); }
        }

        private IFailsafeKnowHowFactory FailsafeKnowHowFactory {
            get { return Resolve<IFailsafeKnowHowFactory>(); }
        }

        private IInterfaceCommonFactory InterfaceCommonFactory {
            get { return Resolve<IInterfaceCommonFactory>(); }
        }

        private IDslInstructionParser DslInstructionParser {
            get { return Resolve<IDslInstructionParser>(); }
        }

        private IFMakeBlFactory FMakeBlFactory {
            get { return Resolve<IFMakeBlFactory>(); }
        }

        private IProductExtender ProductExtender {
            get { return Resolve<IProductExtender>(); }
        }

        #endregion private properties

        #region ISafetyCompilerExtension Interface Methods

        /// <inheritdoc />
        public CompileReturnValue DoPreCompile(IFCompileData compileData) {
            if (compileData == null) {
                throw new System.ArgumentNullException("compileData");
            }

            CompileReturnValue returnValue = CompileReturnValue.Success;
            // compileData is known to be non-null at this point. fCpu is still null when FProgram
            // or its FCpu is null, and that null is passed on to the factory and the pre-check.
            IFCpu fCpu = compileData?.FProgram?.FCpu;
            CompileSelection compileSelection = CompileSelectionGetter.GetSelection(compileData, FailsafeObjectFactory);

            // Any other compile selection skips the check, so the method returns Success.
            if ((compileSelection == CompileSelection.ProgramBlocksFolder) || (compileSelection == CompileSelection.Cpu)) {
                ISafetyClientConsistencyCheck check = ClientFactory.CreateConsistencyCheck(fCpu);

                // A null check object means no pre-check runs and the result stays Success.
                // ProgressFeedback is cast directly, so it throws InvalidCastException if it does
                // not implement IMessagePathFactory.
                if ((check != null) && !check.RunPreCheck((IMessagePathFactory)compileData.ProgressFeedback, fCpu)) {
                    // A failed pre-check turns the result into this specific error value instead
                    // of throwing.
                    returnValue = CompileReturnValue.ErrorPcnFeaturePCN401;
                }
            }
            return returnValue;

        }
        #endregion ISafetyCompilerExtension Interface Methods
    }
}
