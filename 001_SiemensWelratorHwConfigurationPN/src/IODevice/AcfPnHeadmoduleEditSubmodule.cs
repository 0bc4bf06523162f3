/*
 * Hooks a head-module edit handler into the config object's edit actions for as long as this ACF
 * is active. InitAcf runs the base initialisation and then registers EditInit for the three modes
 * in m_AcfEditModes. PrepareRemove unregisters the same handler with the same modes before the
 * base cleanup runs. EditInit acts only outside check-only runs and only for the PropertyPage
 * mode, where it hands the action to AddHeadSubmoduleToEdit.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.ConfigModel;
using Siemens.Welrator.HwConfiguration.Basics.Meta;



namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    [Acf("AcfPnHeadmoduleEditSubmodule", 10, 5, 0, 0)]
    public class AcfPnHeadmoduleEditSubmodule : AcfPnHeadmoduleBase
    {
        #region Constructor

        public AcfPnHeadmoduleEditSubmodule(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        #region EditAction Handling

        /// <summary>
        /// The handler is registered for three modes, but only PropertyPage leads to work, so
        /// EmbeddedPropertyPage and PropertiesForTable edits pass through untouched. A payload that
        /// is not IEditActionData becomes null through the as-cast and is ignored.
        /// </summary>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            if (eventArgs.ActionManager.IsCheckOnly == false)
            {
                var action = eventArgs.ActionData as IEditActionData;
                if (action != null && action.EditMode == "PropertyPage")
                {
                    AddHeadSubmoduleToEdit(action);
                }
            }
        }

        #endregion

        #region ACF Hanlding

        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr != null)
            {
                base.InitAcf(mgr);
                InitActions(mgr);
            }
        }

        /// <summary>
        /// This reverses InitAcf: the handler is unregistered first and the base cleanup runs after
        /// it. A null manager skips both steps.
        /// </summary>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr != null)
            {
                CloseActions(mgr);

                base.PrepareRemove(mgr);
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The manager is taken as IConfigObject, and BaseActions is reached through its
        /// ConfigObject. If that object has no actions, nothing is registered.
        /// </summary>
        private void InitActions(IConfigObject mgr)
        {
            var actions = ((IConfigObject)mgr.ConfigObject).BaseActions;
            if (actions != null)
            {
                actions.RegisterForEditAction(m_AcfEditModes, EditInit);
            }
        }

        private void CloseActions(IConfigObject mgr)
        {
            var actions = ((IConfigObject)mgr.ConfigObject).BaseActions;
            if (actions != null)
            {
                actions.UnregisterForEditAction(m_AcfEditModes, EditInit);
            }
        }
        #endregion

        #region data
        /// <summary>
        /// This one static array is passed to both RegisterForEditAction and
        /// UnregisterForEditAction, so both calls always use the same set of modes.
        /// </summary>
        private static readonly string[] m_AcfEditModes = new[] { "PropertyPage", "EmbeddedPropertyPage", "PropertiesForTable" };
        #endregion
    }
}
