                /*
                 * Finds or creates the per-runtimegroup global F-IO status data block on an F-CPU
                 * and fills it with generated code. OnPostAttach registers the services that the
                 * other methods later obtain through Resolve. GenerateGlobalFIOStatusBlock either
                 * reuses the block found by TryGetExistingGlobalFIOStatusBlock or asks the block
                 * generation service for a new one, then always calls
                 * GenerateGlobalFIOStatusContent. That step builds plain trees for every
                 * runtimegroup of the compiled failsafe program and passes them to
                 * GlobalFIOStatusBlockWriter. Both the lookup and the creation use the same name
                 * from GetFIOStatusBlockName, so a generated block can be found again later.
                 */
                using System;
                using System.Linq;
                using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
                using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
                using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
                using Siemens.Welrator.PlcLanguages.BlockLogic;
                using Siemens.Welrator.Safety.Common.BlockGeneration;
                using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
                using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration;
                using Siemens.Welrator.Safety.Interface;
                using Siemens.Welrator.Safety.Interface.CompileInterface;
                using Siemens.Welrator.Safety.Interface.Compiler;
                using Siemens.Welrator.Safety.Interface.FOM;
                using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
                using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
                using Siemens.Welrator.Safety.Interface.SignatureService;
                using Siemens.Welrator.Safety.Interface.TreeBuilder;
                using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

                namespace Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates
                {
                    internal class CodeBlockTemplateGenerator : AbstractDlc, ICodeBlockTemplateGenerator
                    {
                        /// <summary>
                        /// Suffix appended to the runtimegroup token to form the block name; the
                        /// lookup and the creation both rely on it.
                        /// </summary>
                        private const string GlobFIOStatusExtensionName = "_GLOB_FIO_STATUS";

                        private CodeBlockTemplateGenerator()
                        {
                        }

                        /// <summary>
                        /// Maps each service interface that this class later resolves to its
                        /// provider; Resolve calls in the generation methods depend on these
                        /// registrations having run when the component was attached.
                        /// </summary>
                        protected override void OnPostAttach()
                        {
                            Register<ITreeBuilder>(Dlcs.TreeBuilderService);
                            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
                            Register<ICodeGenerator>(Dlcs.CodeGeneratorService);
                            Register<IBlockService>(Dlcs.BlockService);
                            Register<IHardwareSignatureService>(Dlcs.FailsafeSignatureService);
                            Register<IFCodeGenerationBlFactory, FCodeGenerationBlFactory>();
                            Register<IInterfaceValueFactory, MainCompile.FailsafeMake.Factories.InterfaceValueFactory>();
                        }

                        /// <summary>
                        ///     Tries to get an existing global F-IO status block
                        /// </summary>
                        /// <param name="runtimegroup">The F-runtimegroup of interest</param>
                        /// <param name="globalFIOStatusBlock">The global F-IO status block</param>
                        /// <returns>True if a global F-IO status block already exists under the F-runtimegroup. False if not.</returns>
                        public bool TryGetExistingGlobalFIOStatusBlock(IFRuntimegroup runtimegroup,
                            out IGlobalFIOStatusBlock globalFIOStatusBlock)
                        {
                            if (runtimegroup == null)
                            {
                                throw new ArgumentNullException("runtimegroup");
                            }

                            globalFIOStatusBlock = null;

                            // Scans every block of the F-CPU for one that matches all three
                            // criteria: the expected name, block class DB and language DB; a
                            // same-named block of another class or language is ignored.
                            var globalFIOStatusOff = runtimegroup.FCpu.GetAllBlocks()
                                .FirstOrDefault(
                                    t => t.BlockName == GetFIOStatusBlockName(runtimegroup) &&
                                         t.BlockType == BlockClass.DB &&
                                         t.Language ==
                                         ProgrammingLanguage.DB);

                            // Returns false when no block matches or when the factory cannot wrap
                            // the found block as a global F-IO status block; in both cases the out
                            // value may be null.
                            return globalFIOStatusOff != null &&
                                   FailsafeObjectFactory.TryCreate(globalFIOStatusOff,
                                       out globalFIOStatusBlock);
                        }

                        /// <summary>
                        ///     Generates a global F-IO status block
                        /// </summary>
                        /// <param name="runtimegroup">The F-runtimegroup of interest</param>
                        /// <param name="overwriteBlock">Flag indication if the block should be overwritten</param>
                        /// <returns>The global F-IO status block</returns>
                        public IGlobalFIOStatusBlock GenerateGlobalFIOStatusBlock(IFRuntimegroup runtimegroup,
                            bool overwriteBlock)
                        {
                            if (runtimegroup == null)
                            {
                                throw new ArgumentNullException("runtimegroup");
                            }

                            IGlobalFIOStatusBlock globalFIOStatusBlock;
                            // An existing block is kept only when one is found and overwriteBlock
                            // is true; when no block is found, or overwriteBlock is false, a new
                            // block is created through the generation service.
                            if (!TryGetExistingGlobalFIOStatusBlock(runtimegroup, out globalFIOStatusBlock) ||
                                !overwriteBlock)
                            {
                                globalFIOStatusBlock = CreateGlobalFIOStatusBlock(runtimegroup);
                            }
                            else if (globalFIOStatusBlock == null)
                            {
                                // Reached only when the lookup reported success but produced no
                                // block object, so there is nothing to fill.
                                throw new InvalidOperationException("Global F-IO-Status block cannot be created");
                            }

                            // Runs for reused and newly created blocks alike, so an existing
                            // block's content is regenerated as well.
                            GenerateGlobalFIOStatusContent(runtimegroup, globalFIOStatusBlock);

                            return globalFIOStatusBlock;
                        }

                        /// <summary>
                        ///     Creates the global F-IO status block
                        /// </summary>
                        /// <param name="runtimegroup">The F-runtimegroup of interest</param>
                        /// <returns>The created global F-IO status block</returns>
                        private IGlobalFIOStatusBlock CreateGlobalFIOStatusBlock(IFRuntimegroup runtimegroup)
                        {
                            if (runtimegroup == null)
                            {
                                throw new ArgumentNullException("runtimegroup");
                            }

                            // Delegates creation to the registered block generation service,
                            // passing the F-CPU and the same name the lookup searches for.
                            return Resolve<IBlockGenerationService>()
                                .CreateGlobalFIOStatusBlock(runtimegroup.FCpu, GetFIOStatusBlockName(runtimegroup));
                        }

                        /// <summary>
                        ///     Generates the body of the global F-IO status block
                        /// </summary>
                        /// <param name="runtimegroup">The F-runtimegroup of interest</param>
                        /// <param name="globalFIOStatusBlock">The global F-IO status block which should be filled</param>
                        private void GenerateGlobalFIOStatusContent(IFRuntimegroup runtimegroup,
                            IGlobalFIOStatusBlock globalFIOStatusBlock)
                        {
                            if (runtimegroup == null)
                            {
                                throw new ArgumentNullException("runtimegroup");
                            }

                            if (globalFIOStatusBlock == null)
                            {
                                throw new ArgumentNullException("globalFIOStatusBlock");
                            }

                            // Precondition: the failsafe program of the F-CPU must already be
                            // compiled, because the plain trees read below would otherwise be
                            // built from code that may still contain errors.
                            if (!runtimegroup.FCpu.FailsafeProgram.Compiled)
                            {
                                throw new InvalidOperationException(runtimegroup.FCpu.Name +
                                                                    " is not compiled. It must be compiled for this method, because there might be programming errors in the PlainTree");
                            }

                            // Plain trees are built for all runtimegroups of the program, not only
                            // this one, and the enumeration is disposed when the block has been
                            // written.
                            using (ITreeEnumeration plainTrees =
                                Resolve<ITreeBuilder>().GetPlainTrees(runtimegroup.FCpu.FailsafeProgram.Runtimegroups))
                            {
                                // Single throws unless exactly one plain tree belongs to this
                                // runtimegroup. Write runs inside the using block so that the
                                // trees are still available, and the full enumeration is passed on
                                // for the hardware signature calculation.
                                new GlobalFIOStatusBlockWriter(plainTrees, plainTrees.Single(t => t.Runtimegroup.Equals(runtimegroup)),
                                    globalFIOStatusBlock, Resolve<ICodeGenerator>(),
                                    Resolve<IFCodeGenerationBlFactory>().CreateMacroConvert(),
                                    Resolve<IInterfaceValueFactory>(), new SimpleAdressing(Resolve<IBlockService>().Mnemonic),
                                    Resolve<IHardwareSignatureService>()).Write();
                            }
                        }

                        /// <summary>
                        ///     Gets the name of the global F-IO status block
                        /// </summary>
                        /// <param name="runtimegroup">The F-runtimegroup of interest</param>
                        /// <returns>The name of the global F-IO status block</returns>
                        internal static string GetFIOStatusBlockName(IFRuntimegroup runtimegroup)
                        {
                            // For example, a runtimegroup token "RTG1" yields
                            // "RTG1_GLOB_FIO_STATUS". There is no null check here, so callers
                            // check runtimegroup for null first.
                            return runtimegroup.RuntimegroupToken + GlobFIOStatusExtensionName;
                        }
                    }
                }
