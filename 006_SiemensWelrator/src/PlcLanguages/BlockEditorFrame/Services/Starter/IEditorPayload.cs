using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// <see cref="IEditorPayload"/> aggregates objects to be filled into a new created editor.
    /// </summary>
    public interface IEditorPayload
    {
        /// <summary>
        /// The object the new editor is opened for.
        /// </summary>
        ICoreObject CoreObject { get; }

        IWorkingContext WorkingContext { get; }

        ILanguageServiceContainer ServiceContainer { get; }
    }
}
