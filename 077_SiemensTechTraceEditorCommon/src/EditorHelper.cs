/*
 * Helpers for a frame-based editor: switching the active view by id, refreshing the toolbar of the
 * current view, and building and running the Application.ShowProperties command.
 * ShowPropertiesWindow looks up the view frame by id and hands it to GetShowPropertiesCommand.
 * When no frame is found, that method returns null and nothing is executed.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using System.Linq;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.FrameApplication.PropertyEditor;

namespace Siemens.TechTrace.Editor.Common
{
    internal static class EditorHelper
    {
        internal static void ActivateView(IEditorFrame activeEditor, string viewId)
        {
            ExceptionHelper.ThrowIfNull(activeEditor, "activeEditor");
            ExceptionHelper.ThrowIfNull(viewId, "viewId");
            // A null active view frame gives a null id, so any non-null viewId starts the search.
            string activeViewId = activeEditor.ActiveViewFrame?.ViewId;
            if (viewId != activeViewId)
            {
                // Searches all nested view frames and activates the first one with a matching id;
                // nothing happens when none matches.
                activeEditor.GetChildFramesRecursive<IViewFrame>().Where(frame => frame.ViewId == viewId).FirstOrDefault()?.Activate(true);
            }
        }

        /// <summary>
        /// Updates the toolbar <see cref="ViewBlock"/> if an <see cref="IEditorFrame"/> is not null.
        /// </summary>
        public static void UpdateToolbar(IEditorFrame editorFrame)
        {
            if (editorFrame != null)
            {
                // ActiveViewFrame may be null; the other overload skips that case.
                UpdateToolbar(editorFrame.ActiveViewFrame);
            }
        }

        /// <summary>
        /// Updates the toolbar <see cref="ViewBlock"/> if an <see cref="IViewFrame"/> is not null.
        /// </summary>
        public static void UpdateToolbar(IViewFrame viewFrame)
        {
            if (viewFrame != null)
            {
                new ViewBlock(viewFrame).UpdateToolbar();
            }
        }


        public static ICommand GetShowPropertiesCommand(ICommandProcessor commandProcessor, IViewFrame activeViewFrame, ShowPropertyViewInfoParams showPropertyViewInfoParams = null)
        {
            if (activeViewFrame is null)
            {
                return null;
            }
            // Focus moves to the property grid only when the caller passes its own parameters; the
            // default parameter object leaves focus where it is.
            bool setFocus = true;
            if (showPropertyViewInfoParams is null)
            {
                showPropertyViewInfoParams = new ShowPropertyViewInfoParams();
                setFocus = false;
            }

            IShowPropertyViewInfo propertyViewInfo = PropertyViewInfoFactory.CreateShowPropertyViewInfo(showPropertyViewInfoParams);
            var command = commandProcessor.CreateCommand("Application.ShowProperties");

            PropertyViewInfoFactory.AddInfoToCommand(command, propertyViewInfo);

            // set the focus to the PropertyGrid
            PropertyViewInfoFactory.AddSetFocusToCommand(command, setFocus);
            // The requesting view frame is attached to the command as its sender.
            PropertyViewInfoFactory.AddSendingViewFrameToCommand(command, activeViewFrame);
            return command;
        }

        public static void ShowPropertiesWindow(this IEditorFrame editorFrame, ICommandProcessor commandProcessor, string viewId)
        {
            if (editorFrame is null)
            {
                return;
            }

            // Nothing is shown while the editor is hidden or while its control's parent has
            // DockStyle.None; a missing control or parent does not block the command.
            if (!editorFrame.Visible || editorFrame.FrameControl?.Parent?.Dock == System.Windows.Forms.DockStyle.None) return;
            // When no frame has this id the result is null, which makes GetShowPropertiesCommand
            // return null.
            var activeViewFrame = editorFrame.GetChildFramesRecursive<IViewFrame>().Where(frame => frame.ViewId == viewId).FirstOrDefault();

            var pcviewcommand = GetShowPropertiesCommand(commandProcessor, activeViewFrame);
            if (pcviewcommand != null)
            {
                commandProcessor.Execute(pcviewcommand);
            }
        }
    }
}
