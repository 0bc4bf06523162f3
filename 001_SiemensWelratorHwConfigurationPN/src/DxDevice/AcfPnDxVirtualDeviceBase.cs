using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>
    /// Acf behavior class for the communication processor for transfer areas
    /// </summary>
    [Acf("AcfPnDxVirtualDeviceBase", 12, 0, 0, 0)]
    public class AcfPnDxVirtualDeviceBase : AcfSingletonBase, IFinalizeImportOrMigration
    {
        #region Constructors
        /// <summary>
        /// Used constructor
        /// </summary>
        /// <param name="acfInfo">Acf information</param>
        public AcfPnDxVirtualDeviceBase(IAcfInfo acfInfo)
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
            // The temporary-context checks here and in PrepareRemove sit at the same point, so the
            // actions registered below are unregistered only when they were registered, as long as
            // the context flag does not change in between.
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

            // Actions are registered before the attributes are added. In a temporary context
            // neither happens.
            InitActions(mgr);

            // This is a case-sensitive substring match on the type name. Only types whose name
            // contains "Receiver" get PnFrameDataIdentifier, which starts at 0 in the secondary
            // data set.
            if (mgr.AcfManager.ConfigObject.ConfigObjectType.Name.Contains("Receiver"))
            {
                mgr.AcfManager.ConfigObject.AttributeAccess.AddAnyAttribute<int>("PnFrameDataIdentifier", "PnFrameDataIdentifier", 0, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
            }
            
            // This attribute holds no value on the object itself. Reads and writes go through the
            // callbacks to the DomainDirtyFlag DLC, keyed by the core object id.
            mgr.AcfManager.ConfigObject.AttributeAccess.AddAnyAttribute<uint>("PnIrtMrpdRedundancyLevel", 
                new GetAnyAttributeCallback<uint>(GetPn23Value),
                new SetAnyAttributeCallback<uint>(SetPn23));
        }

        /// <summary>
        /// Post ACF initialization method after all ACF base class initializations have been performed.
        /// </summary>
        /// <param name="mgr">Acf manager</param>
        /// <param name="operationalMode">Operational mode</param>
        public override void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode)
        {
            if (mgr is null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.PostInitAcf(mgr, operationalMode);

            //Nothing more to do in case of a temporary context
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }
        }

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

            // This is skipped in a temporary context, matching InitAcf, which registered nothing
            // there.
            CloseActions(mgr);
        }

        #endregion IAcfInit Members


        #region private methods

        private void CheckPnStationNumbers(IConfigBase virtualDevice)
        {
            List<int> nList = PnDxUtility.GetIoDevicePnStationNumbers(virtualDevice);
            int stationNumberVirtualDevice = PnDxUtility.GetVirtualDevicePnStationNumber(virtualDevice);
            if(nList.Contains(stationNumberVirtualDevice))
            {
                PnDxUtility.CreateNewStationNumber(virtualDevice, nList);
            }
        }

        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // The edit is handled at step 1000 of the property page edit sequence.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data is IEditActionData actionData)
            {
                // When the object already has a linked controller, the edit is marked as handled
                // here.
                if (data.CurrentObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Controller) is not null)
                {
                    actionData.Handled = true;
                }
            }
        }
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

            var accessCode = new AttributeAccessCode();
            // PnStationNumber is the only attribute handled here. Any other name returns false and
            // is left to the normal handling.
            if (attributeName == "PnStationNumber")
            {
                // The read serves only to learn from the access code whether the attribute exists.
                // Its value is discarded.
                configObject.AttributeAccess.GetAnyAttribute<bool>("PnStationNumber", accessCode, false);
                if (accessCode.IsOkay)
                {
                    // Convert.ToInt32 turns a null value into 0 and throws when the value cannot
                    // be converted.
                    configObject.AttributeAccess.SetAnyAttribute<int>("PnStationNumber", Convert.ToInt32(attributeValue));
                }
                else
                {
                    // The attribute is missing, so it is created as an int with the uploaded
                    // value.
                    configObject.AttributeAccess.AddAnyAttribute<int>("PnStationNumber", null, Convert.ToInt32(attributeValue), false, true);
                }

                // True is returned whether the attribute was set or created.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Add additional operations for uploading here.
        /// </summary>
        /// <param name="configObject">ConfigObject.</param>
        public void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
            if (configObject is null)
            {
                throw new ArgumentNullException("configObject");
            }

            var parent = configObject.LinkAccess.ParentObject;

            // An object without a parent gets no further finalization.
            if (parent != null)
            {
                // Sender/receiver detection runs before the DX ACFs are loaded.
                PnDxUtility.CheckIsSenderOrIsReceiver(parent);
                PnDxUtility.LoadDxAcfs(parent);
            }
        }

        #endregion IFinalizeImportOrMigration Members

        private void InitActions(IConfigObject mgr)
        {
            IBaseActions? baseActions = mgr?.BaseActions;
            if (baseActions != null)
            {
                // Register extra method to support closing editor and navigate to address container
                baseActions.RegisterMethod("NextStepToAddressContainer", GenericMethod_NextStepToAddressContainer);

                // Register handler for property page edit action
                baseActions.RegisterForEditAction(new[] { "PropertyPage" }, EditInit);

                // Register handler for initialization on import/migration
                baseActions.FinalizeInit += FinalizeInit;
            }
        }

        private void CloseActions(IConfigObject mgr)
        {
            IBaseActions? baseActions = mgr?.BaseActions;
            if (baseActions != null)
            {
                // Unregister extra method to support closing editor and navigate to address container
                baseActions.UnregisterMethod("NextStepToAddressContainer");

                // Unregister handler for property page edit action
                baseActions.UnregisterForEditAction(new[] { "PropertyPage" }, EditInit);

                // Unregister handler for initialization on import/migration
                baseActions.FinalizeInit -= FinalizeInit;
            }
        }


        /// <summary>
        /// Handling of method "NextStepToAddressContainer"
        /// </summary>
        /// <param name="methodData">Method call details</param>
        private void GenericMethod_NextStepToAddressContainer(IMethodData methodData)
        {

            IConfigBase virtualSubmoduleConfigObject = methodData.ConfigObject;
            IConfigBase virtualDigitalModuleConfigObject = virtualSubmoduleConfigObject.LinkAccess.ParentObject;

            // If PnIsVirtualDxDevice cannot be read, the default true applies, so the editor moves
            // on to the parent module.
            if (virtualSubmoduleConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsVirtualDxDevice", new AttributeAccessCode(), true))
            {
                methodData.Arguments["NextConfigObject"] = virtualDigitalModuleConfigObject;
            }

            else
            {
                // Otherwise the sender interface submodule is preferred. The code falls back to
                // the parent module when that submodule has no config object.
                ICoreObject senderInterfaceSubmodule = PnDxUtility.GetSenderInterfaceSubmodule(virtualDigitalModuleConfigObject.CoreObject);
                IConfigBase senderInterfaceSubmoduleConfigObject = methodData.ConfigObject.HwcnBasicsFacade.GetConfigObject(senderInterfaceSubmodule);

                if (senderInterfaceSubmoduleConfigObject is null)
                {
                    methodData.Arguments["NextConfigObject"] = virtualDigitalModuleConfigObject;
                }
                else
                {
                    methodData.Arguments["NextConfigObject"] = senderInterfaceSubmoduleConfigObject;
                }

            }


        }

        private uint GetPn23Value(IConfigObject configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, uint defaultValue)
        {
            var configObject = configAttributes.ConfigObject;
            if (configObject is null)
            {
                // Each failed lookup yields 0, so the attribute reads as 0 when the DLC or its
                // entry for this object is absent.
                return 0;
            }
            var dlc = configObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc");
            if (dlc is null)
            {
                return 0;
            }

            IPn23 pn23 = (dlc as IDomainDirtyFlag).GetPn23(configObject.ConfigObject.CoreObject.Id);
            if (pn23 is null)
            {
                return 0;
            }



            // Only PnIrtMrpdRedundancyLevel is mapped. Any other name returns 0.
            if (attributeProperties.Name == "PnIrtMrpdRedundancyLevel")
            {
                return pn23.PnIrtMrpdRedundancyLevel;
            }

            return default;


        }

        private void SetPn23(IConfigObject configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, uint newValue, bool checkOnly)
        {
            var configObject = configAttributes.ConfigObject;
            if (configObject is null)
            {
                return;
            }

            var dlc = configObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc");
            if (dlc is null)
            {
                // Without the DLC the write is dropped silently. Otherwise the attribute name
                // tells the DLC which value to store for this object's id.
                return;
            }

            if (checkOnly)
            {
                return;
            }

            (dlc as IDomainDirtyFlag).SetPn23(configObject.ConfigObject.CoreObject.Id, properties.Name, newValue);



        }

    }
}
