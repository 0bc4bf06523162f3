/*
 * Sets up the editor starter for code blocks. The base class first wires the services shared by
 * all block editors. This override then adds code-block specific parts to the same builder:
 * license validation, preprocessing of the open context, editor initialization with ident
 * adaption, argument dispatch through the command processor, and naming of the editor context.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Licensing;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Base class for DLCs, that is registering a CodeBlockEditorStarter.
    /// </summary>
    public abstract class CodeBlockEditorStarterDlcBase : EditorStarterDlcBase
    {
        /// <summary>
        /// Assembles the editor starter with services.
        /// </summary>
        /// <param name="editorStarterBuilder">
        /// The editor starter builder.
        /// </param>
        protected override void AssembleEditorStarter(EditorStarterBuilder editorStarterBuilder)
        {
            // The check runs before the base call, so a null builder fails here with this
            // parameter name.
            if (editorStarterBuilder == null)
            {
                throw new System.ArgumentNullException("editorStarterBuilder");
            }

            // The base call registers the shared services first. The code-block services below go
            // into the same builder, and the base Attach builds the starter only after this whole
            // method returns.
            base.AssembleEditorStarter(editorStarterBuilder);

            // The command processor is loaded once here and handed only to the argument
            // dispatcher.
            var commandProcessor = DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);

            editorStarterBuilder
                .SetLicenseController(new ValidatingLicenseController())
                .SetOpenEditorContextPreprocessor(new CodeBlockOpenEditorContextPreprocessor())
                .SetEditorInitializer(new CodeBlockEditorInitializer(new CodeBlockIdentAdaptionService()))
                .SetArgumentDispatcher(new CodeBlockArgumentDispatcher(commandProcessor))
                .SetEditorContextNameProvider(new CodeBlockEditorContextNameProvider());
        }
    }
}
