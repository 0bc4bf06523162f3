/*
 * Links an editor to command routing by view. IsResponsibleForView says whether the editor
 * currently has a view frame with the given id. Every ICommandTarget member forwards to a target
 * found on first use. That target is the editor's ICommandTarget language service, or a
 * NotResponsibleCommandTarget when the editor has none. The service lookup answers only
 * IAcpMappingProvider, and it also asks that same target.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    using System;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

    /// <summary>
    /// Command target associated with a specific view id.
    /// </summary>
    internal class ViewResponsibleCommandTarget : IViewResponsibleCommandTarget, System.IServiceProvider
    {
        #region Fields

        /// <summary>
        /// Required and never replaced. The constructor rejects null.
        /// </summary>
        private readonly IEditor m_Editor;

        /// <summary>
        /// Null until Target is first read. After that it holds either the editor's language
        /// service or the fallback.
        /// </summary>
        private ICommandTarget m_CommandTarget;

        #endregion Fields

        #region Properties

        private ICommandTarget Target
        {
            get
            {
                // The lookup runs only when Target is first read, not in the constructor. When the
                // editor has no ICommandTarget language service, the fallback target is used
                // instead.
                return LazyValue.Get(ref m_CommandTarget, () =>
                    m_Editor.GetLanguageService<ICommandTarget>()
                    ?? new NotResponsibleCommandTarget());
            }
        }

        #endregion Properties

        /// <summary>
        /// Proposition about if the command target is responsible for the specified view id.
        /// </summary>
        /// <param name="viewId">View ID</param>
        /// <returns>True, if the command target is responsible for the specified view id otherwise false</returns>
        public bool IsResponsibleForView(string viewId)
        {
            // An editor with no view frame list is treated as responsible for no view.
            if (m_Editor.ViewFrames == null)
            {
                return false;
            }
            // The match compares view ids with string equality, which is ordinal and
            // case-sensitive. An editor with frames "A" and "B" is responsible for "B" but not for
            // "b".
            return m_Editor.ViewFrames.Any(a => a.ViewId == viewId);
        }

        #region Construction

        /// <summary>
        /// Constructor with specific view id.
        /// </summary>
        /// <param name="editor">Object responsible for the command target</param>
        public ViewResponsibleCommandTarget(IEditor editor)
        {
            // Rejecting null here keeps m_Editor usable in both IsResponsibleForView and the lazy
            // Target lookup.
            if (editor == null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            m_Editor = editor;
        }

        #endregion Construction

        #region ICommandTarget

        /// <summary>
        /// Responsibility and all later calls below go to the resolved target, so the fallback
        /// target decides them when the editor has no language service.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return Target.IsResponsible(command);
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return Target.UpdateCommandUI(command, updateUi);
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            return Target.Execute(command);
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return Target.GetUndoBehavior(command);
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return Target.CreateMacro(command);
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            Target.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }
        #endregion
        /// <summary>
        /// Any service type other than IAcpMappingProvider gets null, without consulting the
        /// target.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IAcpMappingProvider))
            {
                // The access-control mapping comes from the same resolved target that executes the
                // commands.
                return Target.GetService<IAcpMappingProvider>();
            }
            return null;
        }
    }
}
