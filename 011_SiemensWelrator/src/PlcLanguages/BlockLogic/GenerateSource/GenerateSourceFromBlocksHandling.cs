/*
 * Command target that generates external source files from the selected code blocks, data blocks
 * and user types. Execute takes the controller target from the first command object and loads a
 * make service. It then builds a parameter provider for the current UI mode and passes these to an
 * ExternalSourceExporter, together with the providers collected once per working context. A
 * mode-specific handler turns a GenerateSourceException into a command result. IsResponsible and
 * UpdateCommandUI decide whether the command applies to the selection and whether it is enabled.
 * The save dialog, exporter and exception handler can be injected through internal setters;
 * otherwise the code creates them when first needed.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockSource;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class GenerateSourceFromBlocksHandling : CommandTargetBase
    {
        public const string CommandID = "IECPL.BlockLogic.GenerateSourceFromBlocks";

        /// <summary>
        /// Fixed at construction, it selects both the parameter provider and the exception handler;
        /// a value other than GUI or Openness makes either choice throw NotImplementedException.
        /// </summary>
        private readonly UIMode m_UIMode;

        private ISaveFileDialog m_SaveFileDialog = null;

        private IGenerateSourceExceptionHandling m_ExceptionHandler;
        private ISourceExporter m_SourceExporter;

        private IWorkingContext WorkingContext { get; }
        private List<IGenerateSourceFromBlockProvider> GenerateSourceFromBlockProviders { get; }
        /// <summary>
        /// Built from the UI mode on first read, unless a handler was assigned before that.
        /// </summary>
        public IGenerateSourceExceptionHandling ExceptionHandler
        {
            get
            {
                return m_ExceptionHandler ?? (m_ExceptionHandler = CreateExceptionHandler());
            }
            internal set
            {
                m_ExceptionHandler = value;
            }
        }

        /// <summary>
        /// Unlike the other two properties, the getter creates nothing; CreateParameterProvider
        /// fills the field in GUI mode while it is still null.
        /// </summary>
        public ISaveFileDialog SaveFileDialog
        {
            get
            {
                return m_SaveFileDialog;
            }
            internal set
            {
                m_SaveFileDialog = value;
            }
        }

        public ISourceExporter SourceExporter
        {
            get
            {
                return m_SourceExporter ?? (m_SourceExporter = new SourceExporter());
            }
            internal set
            {
                m_SourceExporter = value;
            }
        }

        /// <summary>
        /// Set at the start of each Execute and then read by BlockDependencies and by the Openness
        /// parameter provider, so it must be initialised before either is created.
        /// </summary>
        private ICoreObject ControllerTarget { get; set; }

        public GenerateSourceFromBlocksHandling(IWorkingContext workingContext, UIMode UIMode)
        {
            WorkingContext = workingContext;
            m_UIMode = UIMode;

            GenerateSourceFromBlockProviders = LoadGenerateSourceFromBlockProvider(WorkingContext);
        }

        /// <summary>
        /// Reuses a list already registered on the working context; otherwise it resolves every
        /// IGenerateSourceFromBlockProvider and registers the list, so later handlers on the same
        /// context share it instead of resolving again.
        /// </summary>
        private List<IGenerateSourceFromBlockProvider> LoadGenerateSourceFromBlockProvider(IWorkingContext workingContext)
        {
            var GenerateSourceFromBlockProviders = workingContext.GetService<List<IGenerateSourceFromBlockProvider>>();
            if (GenerateSourceFromBlockProviders == null)
            {
                GenerateSourceFromBlockProviders = workingContext.DlcResolver.GetAll<IGenerateSourceFromBlockProvider>().ToList();
                workingContext.AddService(typeof(List<IGenerateSourceFromBlockProvider>), GenerateSourceFromBlockProviders);
            }

            return GenerateSourceFromBlockProviders;
        }

        public override CommandResult Execute(ICommand command)
        {
            // A missing command, command-object list or argument list ends the command with OK and
            // does nothing.
            if (command?.CommandObjects == null)
            {
                return new CommandResult(CommandReturnCodes.OK);
            }

            if (command.Arguments == null)
            {
                return new CommandResult(CommandReturnCodes.OK);
            }
            try
            {
                // Must run before CreateParameterProvider and BlockDependencies, which both read
                // ControllerTarget. An empty object list throws ArgumentException here, and
                // because the catch below handles only GenerateSourceException, it propagates out
                // of Execute.
                InitializeControllerTarget(command);

                // The make service is disposed when this block ends, so it is available only for
                // the duration of the export.
                using (var makeService = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IMakeService>(WorkingContext, "Siemens.Welrator.PlcLanguages.PLCrossRef.MakeService"))
                {
                    var commandParameterProvider = CreateParameterProvider(command);

                    var blockDependencies = new BlockDependencies(makeService, ControllerTarget);

                    var externalSourceExporter = new ExternalSourceExporter(commandParameterProvider, blockDependencies, SourceExporter);

                    // When Export returns false the command ends with OK; only a completed export
                    // returns SceChanged.
                    if (!externalSourceExporter.Export(GenerateSourceFromBlockProviders))
                    {
                        return new CommandResult(CommandReturnCodes.OK);
                    }
                }

                return new CommandResult(CommandReturnCodes.SceChanged);
            }
            catch (GenerateSourceException e)
            {
                return ExceptionHandler.HandleException(e);
            }
        }

        private void InitializeControllerTarget(ICommand command)
        {
            if (command.CommandObjects.Count == 0)
            {
                throw new ArgumentException("The command objects must not be empty!");
            }

            // Only the first object determines the target, and the explicit cast throws
            // InvalidCastException if that object is not an ICoreObject.
            ControllerTarget = ((ICoreObject)command.CommandObjects[0]).GetTarget();
        }

        private IGenerateSourceParameterProvider CreateParameterProvider(ICommand command)
        {
            IGenerateSourceParameterProvider ret;

            switch (this.m_UIMode)
            {
                case UIMode.GUI:
                    using (var sfd = new SaveFileDialog())
                    {
                        //assigned in you have not provide mock
                        if (m_SaveFileDialog == null)
                        {
                            m_SaveFileDialog = new ExternalSourceFileSaveDialog(sfd);
                        }

                        ret = new ParameterProviderGUI(this.WorkingContext, this.SaveFileDialog, command);
                    }
                    break;
                case UIMode.Openness:
                    // Returns directly and relies on ControllerTarget, which Execute has set just
                    // before this call.
                    return new ParameterProviderOpenness(this.ControllerTarget, command);
                default:
                    throw new NotImplementedException();
            }

            return ret;
        }

        private IGenerateSourceExceptionHandling CreateExceptionHandler()
        {
            switch (this.m_UIMode)
            {
                case UIMode.Openness:
                    return new ErrorHandlerOpenness();
                case UIMode.GUI:
                    return new ErrorHandlerGUI(this.WorkingContext);
                default:
                    throw new NotImplementedException();
            }
        }

        public override bool IsResponsible(ICommand command)
        {
            if (command?.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                return false;
            }

            // Only the first object is checked.
            var targetObject = command.CommandObjects[0] as ICoreObject;

            if (targetObject == null)
            {
                return false;
            }

            IObjectTypeInfo objType = targetObject.GetObjectType();

            // Example: if the first object is a data block, the command is responsible even when
            // later objects are of other types. If the first object is any other type, or is not
            // an ICoreObject, it is not responsible.
            if (objType.IsTypeOf(CodeBlockData.FullName) ||
                objType.IsTypeOf(DataBlockData.FullName) ||
                objType.IsTypeOf(UserTypeData.FullName))
            {
                return true;
            }
            return false;
        }

        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // Null arguments throw here, whereas Execute and IsResponsible accept a null command.
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException(nameof(updateUI));
            }

            //Check the source generation status and active/deactivate the command
            IEnumerable<ICoreObject> objs = command.CommandObjects.OfType<ICoreObject>();

            // Unlike IsResponsible, this validates every ICoreObject in the selection, and OfType
            // drops any other items. The command is enabled only when the validation returns Okay.
            updateUI.Enabled = ExternalSourceExportImportUtils
                .ValidObjectsForExport(objs, GenerateSourceFromBlockProviders) == GenerateSourceFromBlockState.Okay;

            return true;
        }
    }
}
