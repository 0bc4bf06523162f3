/*
 * Plugs the OPC UA server into the safety compiler. OnPostAttach registers the services it needs,
 * and the private properties resolve them again on every access. GetCoverBlockTasks resets the
 * CPU's server supplement and returns a single provider task built from those services.
 * DoPreCompile acts only when the selection is a CPU or the program blocks folder. It then runs
 * the server consistency pre-check and, when the OPC UA feature is in use, removes the existing
 * providers and their system blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Blocks.TaskBased.Instructions.Constructions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Instructions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Compile;
using Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck;
using ISafetyExtension = Siemens.Welrator.Safety.Interface.ISafetyExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class ServerCompilerExtension : AbstractDlc, ISafetyCompilerExtension
    {
        #region methods
        private ServerCompilerExtension() { }
        #endregion

        protected override void OnPostAttach()
        {
            // Three services are registered by name, three by a Dlcs constant and three by an
            // interface-to-implementation pair. The properties further down resolve these
            // registrations.
            Register<IServerService>("Siemens.Welrator.Safety.OpcUa.Server.ServerService");
            this.Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            this.Register<IFFrameMakeFactory, FFrameMakeFactory>();
            this.Register<ICompilerFlagService>(Dlcs.CompilerFlagService);
            this.Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            this.Register<IDslInstructionParser>(Dlcs.DslInstructionParser);
            this.Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
            this.Register<IFMakeBlFactory, FMakeBlFactory>();
            this.Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");
        }

        /// <summary>
        /// Gets the collection of <see cref="ICreateCoverBlocksTask"/>s the current extension should consider.
        /// </summary>
        /// <param name="fProgram">The compiled failsafe program.</param>
        /// <param name="plainTrees">The current plains trees.</param>
        /// <returns>A colleciton of <see cref="ICreateCoverBlocksTask"/>s</returns>
        public IEnumerable<ICreateCoverBlocksTask> GetCoverBlockTasks(IFProgram fProgram, IList<IPlainTree> plainTrees)
        {
            // Only fProgram is checked; plainTrees goes on to the task unchecked.
            if (fProgram == null)
                throw new ArgumentNullException("fProgram");

            // The supplement is reset before the task is created, so the task always starts from
            // the reset state.
            fProgram.FCpu.GetServerSupplement().Reset();

            ICreateCoverBlocksTask types = this.CreateProviderTask(fProgram, plainTrees);

            // The returned list always holds exactly one task.
            return new List<ICreateCoverBlocksTask>()
            {
                types
            };
        }

        private ICreateCoverBlocksTask CreateProviderTask(IFProgram fProgram, IList<IPlainTree> plainTrees)
        {
            // Each call creates a new registration helper and relevance determiner and resolves
            // every service again through the properties.
            return new FOpcUaProviderTask(fProgram, BlockService, plainTrees, FFrameMakeFactory, new ProviderCoverCodedTreeRegistration(CompilerFlagService), new Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages.CodedIdentificationRelevanceDeterminer(FailsafeKnowHowFactory.LibraryKnowHowPlus), InterfaceCommonFactory.CreateDataMemberResolver(), DslInstructionParser, FMakeBlFactory.GetPlainCodedVariableConventions(), FailsafeKnowHowFactory.LibraryKnowHowPlus.BlockInterfaceMemberInformations, ProductExtender.Get<IDslExtension>());
        }

        private IServerService ServerService => this.Resolve<IServerService>();
        private IBlockService BlockService => this.Resolve<IBlockService>();        
        private IFFrameMakeFactory FFrameMakeFactory => this.Resolve<IFFrameMakeFactory>();
        private ICompilerFlagService CompilerFlagService => this.Resolve<ICompilerFlagService>();
        private IFailsafeKnowHowFactory FailsafeKnowHowFactory => this.Resolve<IFailsafeKnowHowFactory>();
        private IInterfaceCommonFactory InterfaceCommonFactory => this.Resolve<IInterfaceCommonFactory>();
        private IDslInstructionParser DslInstructionParser => this.Resolve<IDslInstructionParser>();
        private IFMakeBlFactory FMakeBlFactory => this.Resolve<IFMakeBlFactory>();
        private IProductExtender ProductExtender => this.Resolve<IProductExtender>();

        /// <summary>
        /// Execute the pre compile.
        /// </summary>
        /// <param name="fCompileData"></param>
        /// <returns></returns>
        public CompileReturnValue DoPreCompile(IFCompileData fCompileData)
        {
            // The consistency check plugin can verify consistency rules at multiple points in time within the
            // F-Compilation workflow.  This method is called immediately before F-Compilation.  The consistency check
            // tests the F-program for rule violations.  If the method returns an error, F-Compilation should be aborted
            // at this point.
            if (fCompileData == null)
                throw new ArgumentNullException("fCompileData");

            // Stays noError unless the pre-check fails. Provider removal below runs whatever that
            // result is.
            CompileReturnValue compileReturnValue = CompileReturnValue.noError;
            var selection = this.GetSelection(fCompileData);

            // if selection is fsp or cpu we proceed with the check
            if (selection == CompileSelection.ProgramBlocksFolder || selection == CompileSelection.Cpu)
            {
                // If no consistency check is created, the pre-check is skipped and only the
                // removal step can run.
                var checkCpu = fCompileData?.FProgram?.FCpu;
                ISafetyServerConsistencyCheck consistencyCheck = this.ServerService.CreateConsistencyCheck(checkCpu);
                // The ProgressFeedback cast is evaluated only when a check exists. It throws
                // InvalidCastException if ProgressFeedback does not implement IMessagePathFactory.
                if (consistencyCheck != null && !consistencyCheck.RunPreCheck((IMessagePathFactory)fCompileData.ProgressFeedback, checkCpu))
                    compileReturnValue = CompileReturnValue.ErrorAbort;

                // Any feature status other than None removes every provider of the CPU first and
                // then its system blocks. ToList takes a snapshot of the providers before the
                // removal starts.
                if (checkCpu.FOpcUaFeatureStatus() != FeatureStatus.None)
                {
                    var providers = checkCpu.FOpcUaProviders().ToList();
                    RemoveProviders(providers);
                    RemoveProviderSystemBlocks(checkCpu);
                }
            }

            return compileReturnValue;
        }

        private void RemoveProviders(IEnumerable<IFOpcUaProvider> providers)
        {
            ServerService.RemoveProviders(providers);
        }

        private void RemoveProviderSystemBlocks(IFCpu fCpu)
        {
            // Runs after the providers are removed and passes an empty provider sequence as the
            // second argument.
            ServerService.RemoveSystemBlocks(fCpu, Enumerable.Empty<IFOpcUaProvider>());
        }

        private CompileSelection GetSelection(IFCompileData fCompileData)
        {
            // Only the ProgramBlocksFolder and Cpu results lead to the check and removal in
            // DoPreCompile.
            return CompileSelectionGetter.GetSelection(fCompileData, FailsafeObjectFactory);
        }
    }
}
