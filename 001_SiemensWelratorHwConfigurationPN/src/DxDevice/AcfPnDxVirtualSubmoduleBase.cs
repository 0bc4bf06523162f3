using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>
    /// Acf behavior class for the Virtual Submodule for transfer areas.
    /// </summary>
    [Acf("AcfPnDxVirtualSubmoduleBase", 12,0,0,0)]
    public class AcfPnDxVirtualSubmoduleBase : AcfSingletonBase, IFinalizeImportOrMigration
    {
        #region Constructors

        /// <summary>
        /// Used constructor
        /// </summary>
        /// <param name="acfInfo">Acf information</param>
        public AcfPnDxVirtualSubmoduleBase(IAcfInfo acfInfo)
            : base(acfInfo)
        { }

        #endregion Constructors
        #region IAcfInit Members

        /// <summary>
        /// Initialize ACF (e.g. create attributes)
        /// </summary>
        /// <param name="mgr">Acf manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr is null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            //Nothing more to do in case of a temporary context
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            // The event hookups here and the Name handler below are undone in PrepareRemove under
            // the same temporary-context condition.
            InitActions(mgr);

            InitAttributes(mgr.AcfManager.ConfigObject);
            InitNewV12Attributes(mgr);

            // Renaming the transfer area renames its parent module. See OnTransferAreaNameChanged.
            mgr.ConfigObject.Events.RegisterAttributeChanged("Name", OnTransferAreaNameChanged);
        }
        #endregion IAcfInit Members


        /// <summary>
        /// Method which will be called before the Acf will be removed during removing the current owner object from the HwCn
        /// </summary>
        /// <param name="mgr">Acf manager</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr is null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.PrepareRemove(mgr);

            //Nothing more to do in case of a temporary context
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            CloseActions(mgr);
            // This must match the registration in InitAcf, or later renames would still reach a
            // removed ACF.
            mgr.ConfigObject.Events.UnregisterAttributeChanged("Name", OnTransferAreaNameChanged);
        }

        private void InitNewV12Attributes(IConfigObject mgr)
        {
            IAttributeAccess attributeAccess = mgr.ConfigObject.AttributeAccess;

            // Attributes are added only when absent, so values already on the object (e.g. from
            // import or migration) are kept.
            if (attributeAccess.GetAttributeProperties("AMCommunicationType") is null)
            {
                // The default value 2 is stored in the secondary data set.
                attributeAccess.AddAnyAttribute<int>("AMCommunicationType", null, Convert.ToInt32(2), false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
            }

            if (attributeAccess.GetAttributeProperties("AMAllowTypeChange") is null)
            {
                attributeAccess.AddAnyAttribute<bool>("AMAllowTypeChange", null, true, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
            }
        }


        private void InitActions(IConfigObject mgr)
        {
            IBaseActions? baseActions = mgr.BaseActions;
            if (baseActions is not null)
            {
                // Register handler for initialization on import/migration
                baseActions.FinalizeInit += FinalizeInit;
            }
        }

        private void CloseActions(IConfigObject mgr)
        {
            IBaseActions? baseActions = mgr.BaseActions;
            if (baseActions is not null)
            {
                // Unregister handler for initialization on import/migration
                baseActions.FinalizeInit -= FinalizeInit;
            }
        }

        #region private methods
        /// <summary>
        /// Callback method for the finalization on import or migration
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event args</param>
        private void FinalizeInit(object sender, ActionInitEventArgs args)
        {
            var actionData = args.ActionData;
            if (actionData is not null)
            {
                MigrationUtilities.FinalizeImportOrMigration(actionData, this);
            }
        }
        #endregion private methods

        #region IFinalizeImportOrMigration Members

        /// <summary>
        /// For this special Uploadattribute, the targetobject, on which the Uploadattribute should be set, will be retrieved.
        /// </summary>
        /// <param name="configObject">ConfigObject.</param>
        /// <param name="attributeName">Name of the uploadattribute.</param>
        /// <returns>Object, where the Uploadattribute will be set.</returns>
        public IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName) => null;

        /// <summary>
        /// Special treatment for uploading attributes. Normally setting the attribute direct with the same value, but in some
        /// cases other special handling is necessary.
        /// </summary>
        /// <param name="configObject">ConfigObject.</param>
        /// <param name="attributeName">Name of the uploadattribute.</param>
        /// <param name="attributeValue">Expected value of the attribute.</param>
        /// <returns>True, if the attribute was handled here.</returns>
        public bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            if (configObject is null)
            {
                return false;
            }

            var attributeAccess = configObject.AttributeAccess;
            if (attributeName == "AMCommunicationType")
            {
                // A null upload value becomes 0. A value that cannot be converted throws.
                FixAttribute<Int32>(attributeAccess, "AMCommunicationType", Convert.ToInt32(attributeValue));
                return true;
            }
            return false;
        }


        private void FixAttribute<T>(IAttributeAccess attributeAccess, string attributeName, T attributeValue)
        {
            var attributeProperties = attributeAccess.GetAttributeProperties(attributeName);
            if (attributeProperties is null)
            {
                // A missing attribute is created writable in the persistent expando set, so the
                // uploaded value is saved.
                attributeAccess.AddAnyAttribute<T>(attributeName, null, attributeValue, false, typeof(IPersistentExpandoData).FullName);
            }
            else
            {
                // A non-persistent attribute is replaced rather than set, so the value lands in
                // the persistent set. Its read-only flag is carried over.
                if (!attributeProperties.IsPersistent)
                {
                    attributeAccess.RemoveAttribute(attributeName);
                    attributeAccess.AddAnyAttribute<T>(attributeName, null, attributeValue, attributeProperties.IsReadOnly, typeof(IPersistentExpandoData).FullName);
                }
                else
                {
                    attributeAccess.SetAnyAttribute<T>(attributeName, attributeValue);
                }
            }
        }


        /// <summary>
        /// Add additional operations for uploading here.
        /// </summary>
        /// <param name="configObject">ConfigObject.</param>
        public void FurtherNecessaryFinalizations(IConfigBase configObject) { }
        #endregion IFinalizeImportOrMigration Members

        /// <summary>
        /// Callback method, which is called after the transfer area name was changed
        /// </summary>
        /// <param name="sender">event sender object which is a transfer area</param>
        /// <param name="e">event arguments</param>
        void OnTransferAreaNameChanged(object sender, ConfigObjectEventArgs e)
        {
            // Name changes replayed by undo are not copied to the module.
            if (e.CreatedDuringUndo)
            {
                return; //no action needed here.
            }

            IConfigBase? submodule = sender as IConfigBase;
            if (submodule is null)
            {
                return; //no action needed here.
            }

            // The submodule name is read with an empty-string default. If the read fails, the
            // module name is set to empty.
            var moduleName = submodule.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);

            // This keeps the module name equal to the transfer area name. The submodule is
            // expected to have a parent.
            submodule.LinkAccess.ParentObject.AttributeAccess.SetAnyAttribute("Name", moduleName);

        }

        private void InitAttributes(IConfigObject virtualSubmodule)
        {
            if (virtualSubmodule is not null)
            {
                IAttributeAccess? attributeAccess = virtualSubmodule.ConfigObject.AttributeAccess;
                if (attributeAccess is not null)
                {
                    // DXUnit starts at 0 and is added on every InitAcf outside a temporary
                    // context.
                    attributeAccess.AddAnyAttribute("DXUnit", null, 0, false, true);
                }
            }
        }


    }
}
