/*
 * Keeps GSD modules plugged into a CFU container consistent, driven by link creation and link
 * deletion events on the container object. When a head module or submodule is linked, the handlers
 * set ident numbers, rack-unique names, position attributes and per-module methods. Head modules
 * also get copy, move and delete hooks, whose finalize steps carry along, delete or unlink the
 * container's other modules. InitAcf wires these handlers and the named methods, then walks the
 * already open project through RunForOpenProject; PrepareRemove detaches the container-level ones.
 * CanPlugGsdModule decides positions from the head module's rack type and its component relations.
 * GetSlotBlock builds a big-endian parameter block from a module's user parameter data and config
 * identifier.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.IPI.File;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Automation.CommonServices.IPI.File;
using Siemens.Welrator.HwConfiguration.Basics.Planning;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Browsing;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using DeviceItemData = Siemens.Automation.DomainModel.DeviceItemData;
using HWObjectData = Siemens.Automation.DomainModel.HWObjectData;
using ModelDeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using DeviceItemTypes = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.DeviceItemTypes;
using ItfEngineeringSystemState = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;

#endregion Using

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CFU
{
    /// <summary>
    /// CFU represents Compact Field Unit which is a IO station with preconfigured DP slaves.
    /// </summary>
    [AcfAttribute("AcfCFU", 15, 0, 0, 0)]
    class AcfCFU : AcfSingletonBase
    {
        /// <summary>
        /// Name of the boolean expando attribute that AddDiagnosticsCapabilitiesToGsdPASlave adds,
        /// set to false, to the GSD modules handled in OnLinkCreated and RunForOpenProject.
        /// </summary>
        private const string c_SDiagQualityCodeRequired = "SDiagQualityCodeRequired";

        /// <summary>
        /// The <see cref="IBaseActions"/> object of the particular HM object in the 'containerModule'.
        /// </summary>
        private IBaseActions m_BaseActions = null;
        /// <summary>
        /// Lock variable
        /// </summary>
        private Object thisLock = new Object();

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfCFU"/> class.
        /// </summary>
        /// <param name="acfInfo">The acf info.</param>
        public AcfCFU(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Method is intended to initialize the object FMI
        /// object. The program calls this method each time
        /// an object is loaded that is linked to this ACF.
        /// </summary>
        /// <param name="mgr">The ACF Manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager throws before any state is touched, so m_BaseActions stays unset and
            // no handler is attached.
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            // m_BaseActions is the container-level action object; PrepareRemove uses it to detach
            // the same handlers and unregister the same method names, so InitAcf must have run
            // first.
            m_BaseActions = mgr.BaseActions;

            //Need to handle Rename scenario i.e., change of readonly attributes so handle LinkCreated event to for handle it.
            m_BaseActions.Events.LinkCreated += OnLinkCreated;

            // LinkDeleted leads to OnlinkDeletedInternal, which empties the container when a
            // replaceable GSD head module is removed.
            m_BaseActions.Events.LinkDeleted += OnLinkDeleted;

            // Head modules already present in the container's Elements get the delete hook here,
            // because OnPlugOfGSDHeadModule attaches it only when a head module is newly linked.
            foreach (IConfigObject configObject in mgr.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements))
            {
                // Only objects whose device item type has the Headmodule flag are hooked;
                // submodules get no delete hook.
                if (DeviceItemType.Get(configObject).Headmodule)
                {
                    // Removing before adding keeps a single subscription even if InitAcf runs
                    // again for the same object, since removing a handler that is not attached
                    // does nothing for a C# event.
                    configObject.BaseActions.DeleteInit -= DeleteInitHM;
                    configObject.BaseActions.DeleteInit += DeleteInitHM;
                }
            }

            // Named methods that other components invoke on this container by string; the names
            // must match the UnregisterMethod calls in PrepareRemove.
            m_BaseActions.RegisterMethod("CanPlugGsdModule", CanPlugGsdModule);
            m_BaseActions.RegisterMethod("GetGsdHwConfigName", GetGsdHwConfigName);
            // CheckConsistencyGsdModules joins the multicast CheckConsistency call at order 9000;
            // the same name, order and delegate are passed when it is unregistered.
            m_BaseActions.RegisterMulticastMethod("CheckConsistency", 9000, CheckConsistencyGsdModules);

            // The container's own core object is passed in; RunForOpenProject climbs to its parent
            // and scans that parent's children, so modules loaded from an existing project get the
            // same hooks and attributes as newly plugged ones.
            RunForOpenProject(m_BaseActions.ConfigObject.CoreObject);
        }

        /// <summary>
        /// Method is intended to perform a release of resources when
        /// the program is removing an ACF.                     
        /// </summary>
        /// <param name="mgr">The ACF Manager</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            // Detaches, in the order events and then named methods, what InitAcf attached at
            // container level.
            base.PrepareRemove();

            m_BaseActions.Events.LinkCreated -= OnLinkCreated;

            m_BaseActions.Events.LinkDeleted -= OnLinkDeleted;

            m_BaseActions.UnregisterMethod("CanPlugGsdModule");
            m_BaseActions.UnregisterMethod("GetGsdHwConfigName");

            // The multicast method needs the same order value and delegate as in InitAcf to be
            // found and removed.
            m_BaseActions.UnregisterMulticastMethod("CheckConsistency", 9000, CheckConsistencyGsdModules);
        }

        #region methods for event handling

        /// <summary>
        /// Actions todo after a link was created
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Arguments</param>
        private void OnLinkCreated(object sender, ConfigObjectEventArgs e)
        {
            // Links restored by undo are skipped, so names, ident numbers and attributes written
            // before the undo are not recomputed.
            if (e.CreatedDuringUndo)
            {
                return;
            }

            // The event's config object is the container that gained the link.
            IConfigBase parentObject = e.ConfigObject;
            if (parentObject == null)
                return;

            // Only LinkCreatedEventArgs carry the added object; any other event args end the
            // handler.
            LinkCreatedEventArgs linkCreatedEventArgs = e as LinkCreatedEventArgs;
            if (linkCreatedEventArgs == null)
                return;
            IConfigBase gsdModule = linkCreatedEventArgs.AddedObject.ConfigObject;

            // The added object's GsdType type attribute splits the handler: empty means a non-GSD
            // module was plugged into the container, non-empty means a GSD head module or
            // submodule.
            if (string.IsNullOrEmpty(gsdModule.AttributeAccess.GetTypeAttributeString("GsdType")))
            {
                // In the non-GSD branch, the head module's DPVersion is set to 4.
                // CheckConsistencyGsdModules fails only on a missing value or 2, so 4 passes. All
                // remaining GSD submodules are then renamed.
                IConfigObjectCollection configObjectCollection = parentObject.LinkAccess.GetLinkedObjects((int)HWObjectData.Elements);

                if (configObjectCollection != null)
                {
                    // GetGsdHeadModule returns the first head module in collection order, or null
                    // if there is none.
                    IConfigObject gsdHeadModule = GetGsdHeadModule(configObjectCollection);
                    if (gsdHeadModule != null)
                    {
                        gsdHeadModule.AttributeAccess.SetAnyAttribute<uint>("DPVersion", 4u);
                    }
                }

                // Every element that is a submodule but not a head module, and whose Subtype is
                // not GSD.Container.Service, is renamed by SetNameOfGsdSubModule, which picks a
                // name unique in the rack.
                foreach (IConfigBase configModule in configObjectCollection)
                {
                    if (string.Compare(configModule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty), "GSD.Container.Service", StringComparison.InvariantCultureIgnoreCase) != 0 && DeviceItemType.Get(configModule).Submodule && !DeviceItemType.Get(configModule).Headmodule)
                    {
                        SetNameOfGsdSubModule(parentObject, configModule);
                    }
                }
            }
            else
            {
                // Archiving or copy state takes a lighter path than a fresh plug. It creates no
                // service submodule, attaches no copy, move or delete hooks, makes no Heads link
                // and generates no name; only rack attributes and ident numbers are reapplied.
                if ((parentObject.HwcnBasicsFacade.EngineeringSystemState & (ItfEngineeringSystemState.Archiving | ItfEngineeringSystemState.Copy)) > 0)
                {
                    if (DeviceItemType.Get(gsdModule).Headmodule)
                    {
                        // SetGsdAttributes comes before SetIdentNumber, and both come before the
                        // container's IgnoreSlotNumber is reset.
                        SetGsdAttributes(parentObject, gsdModule);

                        SetIdentNumber(parentObject, gsdModule, DeviceItemTypes.HeadModule);

                        // Setting IgnoreSlotNumber to false on the container reverses the true
                        // value that MoveFinalizeHM and OnlinkDeletedInternal write when they
                        // empty a container.
                        parentObject.AttributeAccess.SetAnyAttribute("IgnoreSlotNumber", false);
                    }
                    else
                    {
                        ///IO Generation of submodule should not be created on copy or import
                        AttributeAccessCode accessCode = new AttributeAccessCode();
                        // A failing read leaves accessCode not okay, so only an IoType that exists
                        // and equals 0 is changed.
                        var ioType = gsdModule.AttributeAccess.GetAnyAttribute<int>("IoType", accessCode, 0);
                        if (accessCode.IsOkay && ioType == 0)
                        {
                            // With IoType 64, SetIdentNumber below writes only the top byte for a
                            // module at a real position: 0xF0000000, instead of a value combining
                            // the config identifier byte and IoType.
                            gsdModule.AttributeAccess.SetAnyAttribute<int>("IoType", 64);
                        }

                        // The submodule ident path needs ConfigIdentifier and IoType, so it runs
                        // after the IoType adjustment above.
                        SetIdentNumber(parentObject, gsdModule, DeviceItemTypes.Submodule);
                    }
                }
                else if (IsHeadModule(gsdModule.ConfigObjectType))
                {
                    // On a fresh plug, OnPlugOfGSDHeadModule sets up the head module, then
                    // SetHeadRelation links it to the container's parent through Heads.
                    // SetHeadRelation runs even when OnPlugOfGSDHeadModule returned early for a
                    // module that is not a PA slave.
                    OnPlugOfGSDHeadModule(gsdModule, parentObject);

                    SetHeadRelation(parentObject, gsdModule);
                }
                else
                {
                    // A freshly plugged submodule gets its PnSubmoduleIdentNumber first, then a
                    // rack-unique name built from its TypeName and the container number.
                    SetIdentNumber(parentObject, gsdModule, DeviceItemTypes.Submodule);

                    SetNameOfGsdSubModule(parentObject, gsdModule);
                }
                // Common to all GSD branches: the module is marked IsPluggedIntoCFU and given a
                // computed PnSubslotNumber, a GetSlotBlock method and the diagnostics expando
                // attribute. The helpers skip the attribute or method where it already exists.
                gsdModule.AttributeAccess.AddAnyAttribute<bool>("IsPluggedIntoCFU", null, true, true);

                // PnSubslotNumber is read through GetPnSubSlotNumber, so it follows later position
                // changes without being rewritten.
                AddAttributePnsubSlotNumber(gsdModule);
                AddGetSlotBlockMethod(gsdModule);

                AddDiagnosticsCapabilitiesToGsdPASlave(gsdModule.CoreObject);
            }
        }

        /// <summary>
        /// Set Gsd Attributes
        /// </summary>
        /// <param name="gsdContainer">GSD Container</param>
        /// <param name="gsdModule">GSD Module</param>
        private void SetGsdAttributes(IConfigBase gsdContainer, IConfigBase gsdModule)
        {
            // RackType is a space-separated string whose first token names a config object type;
            // if it is empty or missing, nothing is set.
            string attributeAccess = gsdModule.AttributeAccess.GetAnyAttribute<string>("RackType", new AttributeAccessCode(), string.Empty);

            if (!string.IsNullOrEmpty(attributeAccess))
            {
                var rackTypeElements = attributeAccess.Split(' ');
                IConfigObjectTypeInfo acfTypeInfo = gsdModule.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(rackTypeElements[0], new DlcVersion(-1, -1, -1, -1));

                string availablePositionNumbers;
                // The attributes below are written only when that type exists and has a non-empty
                // AvailablePositionNumbers type attribute.
                if (acfTypeInfo != null && acfTypeInfo.GetTypeAttributeAsString("AvailablePositionNumbers", out availablePositionNumbers) && !string.IsNullOrEmpty(availablePositionNumbers))
                {
                    // Positions from just after the rack's last available position up to 32 are
                    // hidden in the container; for example, "1-8" gives "9-32".
                    gsdContainer.AttributeAccess.SetAnyAttribute<string>("InvisiblePositionNumbers", GetInvisibleStartPosition(availablePositionNumbers, 32));
                    gsdModule.AttributeAccess.SetAnyAttribute<long>("UICapabilities", 20737L);

                    // DPVersion 4 is the value CheckConsistencyGsdModules accepts for the head
                    // module.
                    gsdModule.AttributeAccess.SetAnyAttribute<uint>("DPVersion", 4u);
                }
            }
        }

        /// <summary>
        /// Set the relation between the gsd modules and the hm module
        /// </summary>
        /// <param name="gsdContainer"></param>
        /// <param name="gsdModule"></param>
        private void SetHeadRelation(IConfigBase gsdContainer, IConfigBase gsdModule)
        {
            // The Heads link goes from the head module to the parent of the container, not to the
            // container itself; OnDeletePreDelete later removes it using the same parent.
            IConfigObject parent = NavigationUtilities.GetParent(gsdContainer);
            ICoreObject coreObject = gsdModule.CoreObject;
            if (coreObject != null && parent != null)
            {
                // The link is added only when both the module's core object and the container's
                // parent exist.
                coreObject.AddLink(ModelDeviceItemData.Heads, parent.ConfigObject.CoreObject);
            }
        }

        /// <summary>
        /// Set name of GSD submodule on insertion and subsequent renaming actions
        /// </summary>
        /// <param name="gsdContainer">GSD container object</param>
        /// <param name="gsdModule">GSD module</param>
        /// <param name="name">changed name to be set for module</param>
        /// <param name="IsNameChangedInUI">determines whether the Name sent is the one that is being changed or gsd module is being inserted first time</param>
        private void SetNameOfGsdSubModule(IConfigBase gsdContainer, IConfigBase gsdModule, string name = null, bool IsNameChangedInUI = false)
        {
            // The number used in generated names comes from GsdContainerNumber or, if that
            // attribute cannot be read, from the last character of the container's Name.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            int gsdPositionNumber = gsdContainer.AttributeAccess.GetAnyAttribute<int>("GsdContainerNumber", accessCode, -1);

            if (!accessCode.IsOkay)
            {
                string containerName = gsdContainer.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), "");
                if (string.IsNullOrEmpty(containerName))
                {
                    // A container without a Name gives no number, and the module is left unnamed.
                    return;
                }

                // A Name ending in '3' gives 3; a last character that is not a digit gives -1,
                // because Char.GetNumericValue returns -1 for it.
                gsdPositionNumber = (int)Char.GetNumericValue(containerName[containerName.Length - 1]);
            }

            string typeName = (gsdModule.AttributeAccess.GetAnyAttribute("TypeName", accessCode.GetNew() as AttributeAccessCode, "") as string);
            // Modules without a TypeName are left untouched, and no OnNameChanged handler is
            // registered for them.
            if (!string.IsNullOrEmpty(typeName))
            {
                // First insertion builds TypeName_number, for example "DI8_3". A rename passes the
                // user's name as both base and candidate, so a clash becomes "MyName_1" without
                // the container number.
                if (name == null && !IsNameChangedInUI)
                {
                    name = typeName + "_" + gsdPositionNumber.ToString();
                    name = ValidateAndGetName(gsdContainer, gsdModule, typeName, gsdPositionNumber, name, IsNameChangedInUI);
                }
                else
                {
                    name = ValidateAndGetName(gsdContainer, gsdModule, name, gsdPositionNumber, name, IsNameChangedInUI);
                }

                // After the name is written, OnNameChanged is registered so that later renames are
                // checked against the rack.
                gsdModule.AttributeAccess.SetAnyAttribute<string>("Name", name);
                gsdModule.Events.RegisterAttributeChanged("Name", this.OnNameChanged);
            }

        }

        /// <summary>
        /// ValidateAndGetName
        /// </summary>
        /// <param name="gsdContainer"></param>
        /// <param name="gsdModule"></param>
        /// <param name="typeName"></param>
        /// <param name="gsdPositionNumber"></param> 
        /// <param name="name"></param>
        /// <param name="IsNameChangedInUI"></param>
        /// <param name="AddonName"></param>
        /// <returns> string</returns> 
        private string ValidateAndGetName(IConfigBase gsdContainer, IConfigBase gsdModule, string typeName, int gsdPositionNumber, string name, bool IsNameChangedInUI, int AddonName = 0)
        {
            // The recursion adds a counter suffix until CheckNameConsistency finds no other
            // submodule in the rack with the candidate name. Each suffix is built from typeName
            // rather than added to the previous candidate, so if "DI8_3" and "DI8_3_1" are both
            // taken, the result is "DI8_3_2".
            string modifiedName = null;
            if (!CheckNameConsistency(gsdContainer, gsdModule, name))
            {
                AddonName++;
                // A UI rename drops the container number: "MyName" clashing twice gives
                // "MyName_2".
                if (IsNameChangedInUI)
                {
                    modifiedName = typeName + "_" + AddonName;
                }
                else
                {
                    modifiedName = typeName + "_" + gsdPositionNumber.ToString() + "_" + AddonName;
                }
                // The recursion depth equals the number of clashing candidates tried before a free
                // name is found.
                return ValidateAndGetName(gsdContainer, gsdModule, typeName, gsdPositionNumber, modifiedName, IsNameChangedInUI, AddonName);
            }
            return name;
        }

        /// <summary>
        /// On renaming of the gsd module 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNameChanged(object sender, ConfigObjectEventArgs e)
        {
            // Names restored by undo are not checked.
            if (e.CreatedDuringUndo)
            {
                return;
            }
            if (e.ConfigObject == null)
            {
                return;
            }
            var gsdModule = e.ConfigObject;
            // The container is found through the module's Container link; CheckNameConsistency
            // climbs from it to the rack.
            var gsdContainer = gsdModule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            var name = gsdModule.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), "");
            // Only GSD submodules that are not head modules are checked. A clashing name is passed
            // back to SetNameOfGsdSubModule as a UI rename, which appends "_1", "_2" and so on to
            // the user's text and writes the result.
            if (!IsHeadModule(e.ConfigObject.ConfigObjectType) && DeviceItemType.IsSubModule(gsdModule))
            {
                if (!CheckNameConsistency(gsdContainer, gsdModule, name))
                {
                    SetNameOfGsdSubModule(gsdContainer, gsdModule, name, true);
                }

            }
        }

        /// <summary>
        /// Check if the GsdModules name already exist in the rack 
        /// </summary>
        /// <param name="GsdContainer"></param>
        /// <param name="module"></param>
        /// <param name="nameofCurrentModule"></param>
        /// <returns></returns>
        private bool CheckNameConsistency(IConfigBase GsdContainer, IConfigBase module, string nameofCurrentModule)
        {
            // Every module of the rack is scanned, but only those whose Subtype has "GSDContainer"
            // as its second dot-separated part (ignoring case) are searched for submodules.
            foreach (IConfigObject rack in NavigationUtilities.GetModulesOfRack(NavigationUtilities.GetRack(GsdContainer)))
            {
                if (string.Compare(Subtype.Get(rack).ToString().Split('.')[1], "GSDContainer", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    foreach (IConfigObject gsdModule in NavigationUtilities.GetElements(rack))
                    {
                        string moduleName = AttributeUtilities.GetName(gsdModule);
                        // A clash needs a submodule other than the module itself (compared by
                        // ToString), with a non-empty stored Name equal to the candidate ignoring
                        // case. The first clash returns false; no clash returns true.
                        if (DeviceItemType.IsSubModule(gsdModule) && string.Compare(gsdModule.ToString(), module.ConfigObject.ToString(), StringComparison.InvariantCultureIgnoreCase) != 0 &&
                            !string.IsNullOrEmpty(gsdModule.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), "")) && string.Compare(nameofCurrentModule, moduleName, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Actions to do when GSD Head module is plugged.
        /// </summary>
        private void OnPlugOfGSDHeadModule(IConfigBase gsdModule, IConfigBase gsdContainer)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // Head modules that are not PA slaves get none of this setup; a false read of
            // IsPASlave ends the method.
            if (!gsdModule.AttributeAccess.GetAnyAttribute<bool>("IsPASlave", accessCode))
            {
                return;
            }
            accessCode.Reset();

            // Rack attributes are set before the service submodule is created and before the ident
            // numbers are written.
            SetGsdAttributes(gsdContainer, gsdModule);

            // The service submodule is created at position 4096 from the given type path, except
            // in archiving, copy or export state. 4096 is also the position RunForOpenProject
            // skips and SetIdentNumber treats separately.
            if ((gsdContainer.HwcnBasicsFacade.EngineeringSystemState & (ItfEngineeringSystemState.Archiving | ItfEngineeringSystemState.Copy | ItfEngineeringSystemState.Export)) == 0)
            {
                Helper.Helper.CreateHardwareObject("Service", gsdContainer, gsdContainer, 4096, @"CFU\IE\Submodule\GSD_Container_Service_V1.0");
            }

            // IgnoreSlotNumber false undoes the true value that MoveFinalizeHM or
            // OnlinkDeletedInternal write when they empty a container.
            gsdContainer.AttributeAccess.SetAnyAttribute("IgnoreSlotNumber", false);
            // On this path SetIdentNumber writes PnModuleIdentNumber on the container, and both
            // ident numbers on the module.
            SetIdentNumber(gsdContainer, gsdModule, DeviceItemTypes.HeadModule);
            // TypeName becomes the initial Name, cut to 24 characters and given a suffix until the
            // write succeeds.
            SetTypeNameOfGsdModule(gsdModule);

            accessCode.Reset();
            // IsUndeletable is cleared only when the attribute exists and reads true.
            if (gsdModule.AttributeAccess.GetAnyAttribute<bool>("IsUndeletable", accessCode) && accessCode.IsOkay)
            {
                gsdModule.AttributeAccess.SetAnyAttribute("IsUndeletable", false);
            }

            // The same remove-then-add pattern as in InitAcf, so plugging the same object again
            // does not stack handlers.
            gsdModule.BaseActions.CopyInit -= CopyInitHM;
            gsdModule.BaseActions.MoveInit -= MoveInitHM;

            gsdModule.BaseActions.CopyInit += CopyInitHM;
            gsdModule.BaseActions.MoveInit += MoveInitHM;

            // The delete hook is attached here for newly plugged head modules; InitAcf attaches it
            // for head modules already present.
            gsdModule.BaseActions.DeleteInit -= DeleteInitHM;
            gsdModule.BaseActions.DeleteInit += DeleteInitHM;

            // Node 1 of the head module, if present, gets a NodePBMpiAddress of the container's
            // PositionNumber plus 0x11; position 2 gives 0x13 (19).
            IConfigBase plug = NavigationUtilities.GetNode(gsdModule, 1);

            if (plug != null)
            {
                accessCode.Reset();
                int positionNumber = gsdContainer.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode);
                // The byte cast keeps the low 8 bits of the sum.
                plug.AttributeAccess.SetAnyAttribute("NodePBMpiAddress", (byte)(positionNumber + 0x11));
            }
        }

        /// <summary>
        /// HandleCopy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyInitHM(object sender, ActionInitEventArgs e)
        {
            // Check-only runs and temporary contexts register nothing, so only a real copy gets a
            // finalize step.
            if (!e.ActionManager.IsCheckOnly && !e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                // A copy with fewer than four action objects is failed here, before any finalize
                // step is registered.
                if (e.ActionData.ActionObjects.Count() < 4)
                {
                    e.ActionData.ReturnCode = ActionReturnCode.Failed;
                    return;
                }
                // The source container is stored under OriginalContainer. CopyFinalizeHM pairs the
                // i-th such argument with the i-th paste item, so these entries must follow the
                // order of the items.
                IConfigBase container = e.ActionData.CurrentObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                e.ActionData.CustomArguments.Add("OriginalContainer", container);
                // CopyFinalizeHM runs at step 9000 of the copy action.
                e.ActionManager.RegisterForStep(9000, CopyFinalizeHM);
            }
        }
        /// <summary>
        /// HandleMove
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveInitHM(object sender, ActionInitEventArgs e)
        {

            // Same gating as CopyInitHM, but no minimum number of action objects is enforced for
            // moves.
            if (!e.ActionManager.IsCheckOnly && !e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                IConfigBase container = e.ActionData.CurrentObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                e.ActionData.CustomArguments.Add("OriginalContainer", container);
                // MoveFinalizeHM at step 9000 either moves the remaining modules to the target
                // container or deletes them.
                e.ActionManager.RegisterForStep(9000, MoveFinalizeHM);

            }
        }

        private void DeleteInitHM(object sender, ActionInitEventArgs e)
        {
            // Check-only runs and temporary contexts are ignored, as in the copy and move hooks.
            if (!e.ActionManager.IsCheckOnly && !e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                IConfigBase container = e.ActionData.CurrentObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                e.ActionData.CustomArguments.Add("OriginalContainer", container);

                // OnDeletePreDelete is registered at step 999 and removes the Heads link that
                // SetHeadRelation added.
                e.ActionManager.RegisterForStep(999, OnDeletePreDelete);
            }
        }

        /// <summary>
        /// Action to be performed on Copy Finalize operation
        /// </summary>
        /// <param name="sequenceNumber"></param>
        /// <param name="data">ActionData</param>
        private void CopyFinalizeHM(int sequenceNumber, IActionData data)
        {
            // Without action data, or with action data that is not paste data, the finalize does
            // nothing.
            if (data == null)
            {
                return;
            }
            IPasteActionData pasteActionData = data as IPasteActionData;

            if (pasteActionData == null)
            {
                return;
            }
            // Paste items are copied into a list so they can be indexed alongside the
            // OriginalContainer values collected next.
            IEnumerator<IActionDataItem> items = pasteActionData.Items.GetEnumerator();

            List<IActionDataItem> actionData = new List<IActionDataItem>();

            while (items.MoveNext())
            {
                actionData.Add(items.Current);
            }

            List<IConfigBase> originalContainer = new List<IConfigBase>();

            // OriginalContainer arguments are gathered in their stored order. The loop bound reads
            // data.CustomArguments while the body indexes pasteActionData.CustomArguments; both
            // refer to the same object.
            for (int i = 0; i < data.CustomArguments.Count; i++)
            {
                if (string.Compare(pasteActionData.CustomArguments[i].Key.ToString(), "OriginalContainer", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    originalContainer.Add(pasteActionData.CustomArguments[i].Value as IConfigBase);
                }
            }
            // The first null item, item without a target, or target that is not a head module ends
            // the whole method, so later items are not processed.
            for (int i = 0; i < actionData.Count; i++)
            {
                if (actionData[i] == null || actionData[i].Target == null)
                {
                    return;
                }
                IConfigBase cuTarget = actionData[i].Target;
                if (!IsHeadModule(cuTarget.ConfigObjectType))
                {
                    return;
                }
                ///shift subslots if any
                IConfigBase container = originalContainer[i];
                // A null original container skips only this item.
                if (container != null)
                {
                    var hwObjects = container.LinkAccess.GetLinkedObjects((int)HWObjectData.Elements);

                    // The copied head module's new container receives the other modules of the
                    // source container.
                    IConfigBase containerOfTarget = cuTarget.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                    if (containerOfTarget != null)
                    {
                        AttributeAccessCode accessCode = new AttributeAccessCode();
                        foreach (IConfigBase module in hwObjects)
                        {
                            accessCode.Reset();
                            // Everything in the source container except head modules and the
                            // GSD.Container.Service submodule is pasted again.
                            if (!IsHeadModule(module.ConfigObjectType) && string.Compare(module.AttributeAccess.GetAnyAttribute("Subtype", accessCode, string.Empty), "GSD.Container.Service", StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                int positionNumber = 0;
                                // The module's current PositionNumber, or 0 without device item
                                // data, is passed so the copy lands in the same slot of the target
                                // container.
                                IDeviceItemData deviceItemData = (IDeviceItemData)module.CoreObject.GetAttributeSet(typeof(IDeviceItemData), false);
                                if (deviceItemData != null)
                                {
                                    positionNumber = deviceItemData.PositionNumber;
                                }

                                IConfigBase device = NavigationUtilities.GetDevice(containerOfTarget);
                                IHwcnBasicsFacade hwcnBasicsFacade = containerOfTarget.HwcnBasicsFacade;

                                // pasteActionData is re-initialised against the target device for
                                // each module and run by a new copy action manager; the final true
                                // argument contrasts with false in MoveFinalizeHM.
                                pasteActionData.Init(hwcnBasicsFacade.FeedbackService.DefaultContext, device.CoreObject, true);
                                IActionDataPasteItem pasteItem = pasteActionData.AddItemToPaste(module, (int)ConfigDeviceData.DeviceItems) as IActionDataPasteItem;
                                pasteItem.CustomArguments["Container"] = containerOfTarget;
                                pasteItem.CustomArguments["PositionNumber"] = positionNumber;

                                ///perform finalize partners
                                IActionManager finalizePartners = hwcnBasicsFacade.CreateCopyActionManager();
                                // The copy action manager runs inside this loop, once per module
                                // pasted.
                                finalizePartners.Execute(pasteActionData);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Action to be performed on move of CFU
        /// </summary>
        /// <param name="sequenceNumber"></param>
        /// <param name="data">ActionData</param>
        private void MoveFinalizeHM(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            // The same collection of paste items and OriginalContainer values as in
            // CopyFinalizeHM, with the same index pairing.
            IPasteActionData pasteActionData = data as IPasteActionData;

            if (pasteActionData == null)
            {
                return;
            }
            IEnumerator<IActionDataItem> items = pasteActionData.Items.GetEnumerator();

            List<IActionDataItem> actionData = new List<IActionDataItem>();

            while (items.MoveNext())
            {
                actionData.Add(items.Current);
            }

            List<IConfigBase> originalContainer = new List<IConfigBase>();

            for (int i = 0; i < data.CustomArguments.Count; i++)
            {
                if (string.Compare(pasteActionData.CustomArguments[i].Key.ToString(), "OriginalContainer", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    originalContainer.Add(pasteActionData.CustomArguments[i].Value as IConfigBase);
                }
            }
            // As in CopyFinalizeHM, the first null item, missing target or non-head-module target
            // ends the method.
            for (int i = 0; i < actionData.Count; i++)
            {
                if (actionData[i] == null || actionData[i].Target == null)
                {
                    return;
                }
                IConfigBase cuTarget = actionData[i].Target;
                if (!IsHeadModule(cuTarget.ConfigObjectType))
                {
                    return;
                }
                ///shift subslots if any
                IConfigBase container = originalContainer[i];
                if (container != null)
                {
                    var hwObjects = container.LinkAccess.GetLinkedObjects((int)HWObjectData.Elements);

                    IConfigBase containerOfTarget = cuTarget.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                    // A null target container means the head module is no longer in a container.
                    // Every module of the original container is then deleted, including the
                    // service submodule, and the container is reset to its empty state.
                    if (containerOfTarget == null)
                    {
                        AttributeAccessCode accessCode = new AttributeAccessCode();
                        foreach (IConfigObject module in hwObjects)
                        {
                            accessCode.Reset();
                            // Undeletable modules are made deletable before the delete action
                            // runs.
                            if (module.AttributeAccess.GetAnyAttribute<bool>("IsUndeletable", accessCode) && accessCode.IsOkay)
                            {
                                module.AttributeAccess.SetAnyAttribute("IsUndeletable", false);
                            }
                            // Each module gets its own action data and its own delete action
                            // manager.
                            IActionData deleteActionData = module.ConfigObject.HwcnBasicsFacade.CreateActionData();

                            deleteActionData.Init(module.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
                            deleteActionData.AddObject(module.ConfigObject.CoreObject);
                            IActionManager actionManagerDelete = module.ConfigObject.HwcnBasicsFacade.CreateDeleteActionManager();
                            actionManagerDelete.Execute(deleteActionData);
                        }
                        // Empty-container state: positions 1 to 32 and 4096 are hidden and slot
                        // numbers are ignored. SetGsdAttributes and OnPlugOfGSDHeadModule narrow
                        // this again on the next head module plug.
                        container.AttributeAccess.SetAnyAttribute<string>("InvisiblePositionNumbers", "1-32;4096");
                        container.AttributeAccess.SetAnyAttribute("IgnoreSlotNumber", true);
                    }
                    else
                    {
                        AttributeAccessCode accessCode = new AttributeAccessCode();
                        foreach (IConfigBase module in hwObjects)
                        {
                            accessCode.Reset();

                            // With a target container, the service submodule of the original
                            // container is deleted, and every other module is moved to the target
                            // at its current position.
                            if (string.Compare(module.AttributeAccess.GetAnyAttribute("Subtype", accessCode, string.Empty), "GSD.Container.Service", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                accessCode.Reset();
                                if (module.AttributeAccess.GetAnyAttribute<bool>("IsUndeletable", accessCode) && accessCode.IsOkay)
                                {
                                    module.AttributeAccess.SetAnyAttribute("IsUndeletable", false);
                                }
                                IActionData deleteActionData = module.ConfigObject.HwcnBasicsFacade.CreateActionData();

                                deleteActionData.Init(module.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
                                deleteActionData.AddObject(module.ConfigObject.CoreObject);
                                IActionManager actionManagerDelete = module.ConfigObject.HwcnBasicsFacade.CreateDeleteActionManager();
                                actionManagerDelete.Execute(deleteActionData);
                            }
                            else
                            {
                                int positionNumber = 0;
                                IDeviceItemData deviceItemData = (IDeviceItemData)module.CoreObject.GetAttributeSet(typeof(IDeviceItemData), false);
                                if (deviceItemData != null)
                                {
                                    positionNumber = deviceItemData.PositionNumber;
                                }

                                IConfigBase device = NavigationUtilities.GetDevice(containerOfTarget);
                                IHwcnBasicsFacade hwcnBasicsFacade = containerOfTarget.HwcnBasicsFacade;

                                // Initialised with false here, versus true in CopyFinalizeHM, and
                                // run by a move action manager.
                                pasteActionData.Init(hwcnBasicsFacade.FeedbackService.DefaultContext, device.CoreObject, false);
                                IActionDataPasteItem pasteItem = pasteActionData.AddItemToPaste(module, (int)ConfigDeviceData.DeviceItems) as IActionDataPasteItem;
                                pasteItem.CustomArguments["Container"] = containerOfTarget;
                                pasteItem.CustomArguments["PositionNumber"] = positionNumber;

                                ///perform finalize partners
                                IActionManager finalizePartners = hwcnBasicsFacade.CreateMoveActionManager();
                                finalizePartners.Execute(pasteActionData);
                            }
                        }

                        // The original container returns to the empty state after its modules are
                        // moved or deleted.
                        container.AttributeAccess.SetAnyAttribute<string>("InvisiblePositionNumbers", "1-32;4096");
                        container.AttributeAccess.SetAnyAttribute("IgnoreSlotNumber", true);
                    }
                }
            }

        }

        /// <summary>
        /// OnDelete
        /// </summary>
        /// <param name="sequenceNumber"></param> 
        /// <param name="data"></param> 
        private void OnDeletePreDelete(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            // The Heads link added by SetHeadRelation targets the container's parent; it is
            // removed only when the container has a parent and the module still has at least one
            // Heads link.
            IConfigBase gsdContainer = data.CurrentObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            if (gsdContainer != null)
            {
                IConfigBase gsdContainerParent = NavigationUtilities.GetParent(gsdContainer);
                if (gsdContainerParent == null)
                {
                    return;
                }
                IConfigObjectCollection heads = data.CurrentObject.LinkAccess.GetLinkedObjects((int)ModelDeviceItemData.Heads);
                if (heads.Count != 0)
                {
                    data.CurrentObject.CoreObject.RemoveLink(ModelDeviceItemData.Heads, gsdContainerParent.ConfigObject.CoreObject);
                }
            }
        }

        /// <summary>
        /// Set the typename of gsd module
        /// </summary>
        /// <param name="gsdModule">The GSD module.</param>
        private void SetTypeNameOfGsdModule(IConfigBase gsdModule)
        {
            // TypeName is trimmed and limited to 24 characters before it becomes the Name.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            string moduleName = gsdModule.AttributeAccess.GetAnyAttribute<string>("TypeName", accessCode, string.Empty).Trim();
            /*check and prevent the moduleName to exceed length > 24
            * Currently limiting the Hardware object name to be restricted to 24 characters as TypeName is the basis for Name , and the Max supported length for the HW name is 24
            * In this case if the moduleName is > 24 , Truncating the name to 24 characters
            */
            if (moduleName.Length > 24)
            {
                moduleName = moduleName.Substring(0, 24);
            }

            string name = moduleName;
            int propertyValue = 0;
            // The write is retried with "_1", "_2" and so on appended to the truncated base until
            // the access code reports success; "Head" rejected once becomes "Head_1".
            while (gsdModule.AttributeAccess.SetAnyAttribute<string>("Name", name).Code != AttributeAccessCode.AccessCode.Success)
            {
                propertyValue++;
                name = moduleName;
                name += "_" + propertyValue.ToString();
            }
        }

        /// <summary>
        /// Actions todo after a link was deleted
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Arguments</param>
        private void OnLinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            // Undo and the archiving, copy or export states are ignored, so the container is not
            // emptied when a head module link disappears during those operations.
            if (e.CreatedDuringUndo || ((e.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & (ItfEngineeringSystemState.Archiving | ItfEngineeringSystemState.Copy | ItfEngineeringSystemState.Export)) > 0))
            {
                return;
            }

            // OnlinkDeletedInternal receives the container that raised the event.
            LinkDeletedEventArgs linkDeletedEventArgs = e as LinkDeletedEventArgs;
            if (linkDeletedEventArgs != null)
            {
                OnlinkDeletedInternal(linkDeletedEventArgs, e.ConfigObject);
            }
        }

        /// <summary>
        /// OnLinkDeleted
        /// </summary>
        /// <param name="linkDeletedEventArgs"></param>
        /// <param name="gsdContainer"></param>
        private void OnlinkDeletedInternal(LinkDeletedEventArgs linkDeletedEventArgs, IConfigObject gsdContainer)
        {
            // Cleanup runs only when the removed object has a GsdType, is a head module and has an
            // OperationalMode that includes Replaceable.
            IConfigBase gsdModule = linkDeletedEventArgs.RemovedObject.ConfigObject;

            if (!string.IsNullOrEmpty(gsdModule.AttributeAccess.GetTypeAttributeString("GsdType")) && IsHeadModule(gsdModule.ConfigObjectType))
            {
                if (FlagsEnumUtility.Is<OperationalModes>(gsdModule.OperationalMode, OperationalModes.Replaceable))
                {
                    IConfigObjectCollection configObjectCollection = gsdContainer.LinkAccess.GetLinkedObjects((int)HWObjectData.Elements);

                    AttributeAccessCode accessCode = new AttributeAccessCode();

                    // Every remaining element of the container is made deletable, loses its
                    // OnNameChanged handler and is deleted through its own delete action.
                    foreach (IConfigObject module in configObjectCollection)
                    {
                        accessCode.Reset();
                        if (module.AttributeAccess.GetAnyAttribute<bool>("IsUndeletable", accessCode) && accessCode.IsOkay)
                        {
                            module.AttributeAccess.SetAnyAttribute("IsUndeletable", false);
                        }
                        // Unregistering first keeps OnNameChanged from reacting to the module
                        // while it is being deleted.
                        module.Events.UnregisterAttributeChanged("Name", this.OnNameChanged);
                        IActionData deleteActionData = module.ConfigObject.HwcnBasicsFacade.CreateActionData();
                        deleteActionData.Init(module.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext);
                        deleteActionData.AddObject(module.ConfigObject.CoreObject);
                        IActionManager actionManagerDelete = module.ConfigObject.HwcnBasicsFacade.CreateDeleteActionManager();
                        actionManagerDelete.Execute(deleteActionData);
                    }

                    // The container then returns to the same empty state that MoveFinalizeHM
                    // writes.
                    gsdContainer.AttributeAccess.SetAnyAttribute<string>("InvisiblePositionNumbers", "1-32;4096");
                    gsdContainer.AttributeAccess.SetAnyAttribute("IgnoreSlotNumber", true);
                }
            }
        }

        #endregion methods for event handling

        /// <summary>
        /// This method checks if the insertion of a GSD module to the method data specified position
        /// is allowed. The result is stored as boolean value in method data return value. True=allowed,
        /// False=not allowed.
        /// </summary>
        /// <param name="data">Method data</param>
        public void CanPlugGsdModule(IMethodData data)
        {
            // A null method data returns without setting ReturnValue. After this point ReturnValue
            // starts as false, and every early return leaves it false.
            if (data == null)
            {
                return;
            }

            data.ReturnValue = false;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            object arg1;
            object arg2;

            // Missing "module" or "positionNumber" arguments, or values of the wrong type, leave
            // the answer false.
            arg1 = data.Arguments["module"];
            arg2 = data.Arguments["positionNumber"];
            if (arg1 == null)
            {
                return;
            }
            if (arg2 == null)
            {
                return;
            }

            IConfigBase gsdModule = arg1 as IConfigBase;
            // arg2 as int? yields null for a boxed value that is not an int, such as a boxed long,
            // which also leaves the answer false.
            int? positionNumber = (int?)(arg2 as int?);

            if (gsdModule == null || positionNumber == null)
            {
                return;
            }

            // A head module is allowed only at position 0, and only when IsPASlave reads true and
            // the read succeeds.
            if (IsHeadModule(gsdModule.ConfigObjectType))
            {
                if ((gsdModule.AttributeAccess.GetAnyAttribute<bool>("IsPASlave", attributeAccessCode) && attributeAccessCode.IsOkay)
                    && (positionNumber == 0))
                {
                    data.ReturnValue = true;
                    return;
                }
            }
            else
            {
                attributeAccessCode.Reset();
                // A submodule is never allowed at position 0; other positions go through
                // IsSlaveAllowed.
                if (positionNumber == 0)
                {
                    return;
                }
                data.ReturnValue = IsSlaveAllowed(data, gsdModule, positionNumber);
            }
        }

        /// <summary>
        /// Increase available count by 1 if IConfigBase type is same as the IConfigObject type
        /// </summary>
        /// <param name="gsdModule"></param>
        /// <param name="availableCount"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        private static int IncreaseCountIfSame(IConfigBase gsdModule, int availableCount, IConfigObject module)
        {
            // Config object types are compared with Equals. CheckAvailableCount sums this over the
            // container, so a container holding two modules of the plugged type gives 2.
            if (module.ConfigObject.ConfigObjectType.Equals(gsdModule.ConfigObjectType))
            {
                availableCount++;
            }

            return availableCount;
        }

        /// <summary>
        /// Check if we can insert two modules that are descendants of this module.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="gsdModule"></param>
        /// <param name="positionNumber"></param>
        /// <returns></returns>
        private bool IsSlaveAllowed(IMethodData data, IConfigBase gsdModule, int? positionNumber)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            bool isAllowed = false;


            // The decision is based on the container the method is called on and on its head
            // module. The head module's RackType names the rack type whose Parent component
            // relations say how many modules of each type fit and at which positions.
            IConfigBase currentObject = data.ConfigObject;

            if (currentObject == null)
            {
                return false;
            }

            IConfigObjectCollection configObjectCollection = currentObject.LinkAccess.GetLinkedObjects((int)HWObjectData.Elements);
            if (configObjectCollection == null)
            {
                return false;
            }

            // Without a head module in the container, no submodule can be plugged.
            IConfigObject gsdModuleHm = GetGsdHeadModule(configObjectCollection);

            if (gsdModuleHm == null)
            {
                return false;
            }

            // availableCount is the number of modules of the same type already in the container;
            // it is compared with each relation's MaximumNumber.
            int availableCount = CheckAvailableCount(gsdModule, configObjectCollection);

            string availablePositionNumbers = gsdModuleHm.AttributeAccess.GetAnyAttribute<string>("RackType", attributeAccessCode, string.Empty);

            // This returns false only when the read failed and the string is empty.
            if (!attributeAccessCode.IsOkay && string.IsNullOrEmpty(availablePositionNumbers))
            {
                return false;
            }

            // Only the first space-separated token of RackType is used as the type name.
            var rackTypeElements = availablePositionNumbers.Split(' ');

            IConfigObjectTypeInfo acfTypeInfo = gsdModule.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(rackTypeElements[0], new DlcVersion(-1, -1, -1, -1));
            if (acfTypeInfo == null)
            {
                return false;
            }

            IEnumerable<IComponentRelationInfo> componentRelations = acfTypeInfo.GetComponentRelationsOfType(ComponentRelationType.Parent);

            isAllowed = CheckGSDComponentRelations(gsdModule, availableCount, componentRelations, positionNumber, isAllowed);

            if (!isAllowed)
            {
                return false;
            }

            int numberOfAutoCreatedSiblings = 0;

            // Auto-created siblings must also fit: position plus sibling count may not exceed the
            // last visible position. For position 5 with 3 siblings the sum is 8. With
            // InvisiblePositionNumbers "9-32" the maximum is 8, so the plug is allowed; with
            // "7-32" (maximum 6) it is not.
            bool createSiblings = gsdModule.AttributeAccess.GetAnyAttribute<bool>("CreateSiblings", attributeAccessCode);
            if (createSiblings)
            {
                numberOfAutoCreatedSiblings = gsdModule.AttributeAccess.GetAnyAttribute<int>("NumberOfAutoCreatedSiblings", attributeAccessCode);
            }

            if (createSiblings == true && numberOfAutoCreatedSiblings > 0)
            {
                int tempPositionNumberWithSiblings = positionNumber.Value + numberOfAutoCreatedSiblings;

                int max = ContainerMaxAvailablePositionNumberForGSD(currentObject);

                if (tempPositionNumberWithSiblings > max)
                {
                    isAllowed = false;
                }
            }
            return isAllowed;
        }

        /// <summary>
        /// Check componentrelations for GSD
        /// </summary>
        /// <param name="gsdModule"></param>
        /// <param name="availableCount"></param>
        /// <param name="componentRelations"></param>
        /// <param name="positionNumber"></param>
        /// <param name="isAllowed"></param>
        /// <returns></returns>
        private bool CheckGSDComponentRelations(IConfigBase gsdModule, int availableCount, IEnumerable<IComponentRelationInfo> componentRelations, int? positionNumber, bool isAllowed)
        {
            // Explicit relations are skipped. For a related type equal to the module's type, a
            // full type (MaximumNumber <= availableCount) stops the scan of that relation's
            // remaining types; otherwise the ranges of its required values decide. The first match
            // ends all loops.
            foreach (IComponentRelationInfo componentRelation in componentRelations)
            {
                if (!componentRelation.IsExplicit)
                {
                    if (isAllowed)
                    {
                        break;
                    }

                    foreach (IRelatedConfigObjectTypeInfo relatedConfigObjectType in componentRelation.RelatedConfigObjectTypes)
                    {
                        if (isAllowed)
                        {
                            break;
                        }

                        if (relatedConfigObjectType.RelatedConfigObjectType == gsdModule.ConfigObjectType)
                        {
                            if (relatedConfigObjectType.MaximumNumber <= availableCount)
                            {
                                break;
                            }

                            foreach (var reqValue in relatedConfigObjectType.RequiredValues)
                            {
                                if (isAllowed)
                                {
                                    break;
                                }

                                isAllowed = CheckGsdSubModulePluggableRanges(reqValue, positionNumber, isAllowed);
                            }
                        }
                    }
                }
            }
            return isAllowed;
        }

        /// <summary>
        /// Check GSD SubModule Pluggable Ranges
        /// </summary>
        /// <param name="reqValue"></param>
        /// <param name="positionNumber"></param>
        /// <param name="isAllowed"></param>
        /// <returns></returns>
        private bool CheckGsdSubModulePluggableRanges(IRequiredValueInfo reqValue, int? positionNumber, bool isAllowed)
        {
            // Ranges hold minimum and maximum as strings, and a value that does not parse counts
            // as 0. A position inside any range, with both ends included, allows the plug: a range
            // from "1" to "8" accepts 1 to 8 and rejects 9.
            foreach (var range in reqValue.Ranges)
            {
                if (isAllowed)
                {
                    return true;
                }

                int max;
                if (!int.TryParse((string)range.MaxValue, out max))
                {
                    max = 0;
                }

                int min;
                if (!int.TryParse((string)range.MinValue, out min))
                {
                    min = 0;
                }

                // A null position never matches a range.
                if (positionNumber.HasValue && positionNumber <= max && positionNumber >= min)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Find the Gsd HM module in the GsdContainer
        /// </summary>
        /// <param name="modules"></param>
        /// <returns></returns>
        private IConfigObject GetGsdHeadModule(IConfigObjectCollection modules)
        {
            // Returns the first element whose type is a head module, in collection order, or null.
            foreach (IConfigObject module in modules)
            {
                if (IsHeadModule(module.ConfigObject.ConfigObjectType))
                {
                    return module;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns Count equal to the number of submodules in the GsdContainer
        /// </summary>
        /// <param name="gsdModule"></param>
        /// <param name="modules"></param>
        /// <returns></returns>
        private static int CheckAvailableCount(IConfigBase gsdModule, IConfigObjectCollection modules)
        {
            int availableCount = 0;

            foreach (var module in modules)
            {
                // Elements that are not IConfigObject reach IncreaseCountIfSame as null.
                availableCount = IncreaseCountIfSame(gsdModule, availableCount, module as IConfigObject);
            }
            return availableCount;
        }

        /// <summary>
        /// This method stores the reason why an object is inconsistent or consistent ( with warning ) as 
        /// log entry in the configuration object log.
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void CheckConsistencyGsdModules(IMethodData methodData)
        {
            // Unlike the other entry points, a null method data throws here. The explicit cast
            // below throws InvalidCastException for method data of another type.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }
            var methodDataExtended = (ICheckConsistencyMethodData)methodData;
            IConfigBase gsdContainer = methodData.ConfigObject;
            if (methodDataExtended != null && gsdContainer != null)
            {
                IConfigObjectCollection configObjectCollection = gsdContainer.LinkAccess.GetLinkedObjects((int)HWObjectData.Elements);

                if (configObjectCollection == null)
                {
                    return;
                }
                // Containers without elements or without a head module log nothing.
                IConfigObject gsdModuleHm = GetGsdHeadModule(configObjectCollection);

                if (gsdModuleHm == null)
                {
                    return;
                }
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                // The head module's Name and its LogicalNet location fill the message cells of the
                // log entry.
                string hmShortName = gsdModuleHm.AttributeAccess.GetAnyAttribute<string>("Name", attributeAccessCode, string.Empty);
                /// DPInterruptMode
                ILocationNavigator locationNav = GeneralUtilities.GetLocationNavigator(gsdModuleHm, "LogicalNet", null, null, null);

                AttributeAccessCode acc = new AttributeAccessCode();
                // A missing DPVersion or a value of 2 logs CC_INCORRECT_DP_INTERRUPT_MODE_IN_CFU
                // against the container and fails the check; the value 4 written elsewhere in this
                // class passes.
                uint dpVersion = gsdModuleHm.AttributeAccess.GetAnyAttribute<uint>("DPVersion", acc, 0);
                if (acc.Code != AttributeAccessCode.AccessCode.Success || dpVersion == 2u)
                {
                    methodDataExtended.Log(methodData.ConfigObject, "AcfConsistencyCheckCfuFeedback", "CC_INCORRECT_DP_INTERRUPT_MODE_IN_CFU", new MessageCellParameters(locationNav, hmShortName));
                    methodDataExtended.SetReturnCode(methodData.ConfigObject, ActionReturnCode.Failed);
                }
            }
        }

        /// <summary>
        /// If true, corresponding object is a head module.
        /// </summary>
        /// <param name="configObjectType"></param> 
        /// <returns></returns>
        private static bool IsHeadModule(IConfigObjectTypeInfo configObjectType)
        {
            // DeviceItemType is read as an Int32 type attribute and tested for the HeadModule
            // flag, so a type combining HeadModule with other flags also counts. A type without
            // the attribute is not a head module.
            int deviceItemType;
            return configObjectType.GetTypeAttributeAsInt32("DeviceItemType", out deviceItemType) && ((DeviceItemTypes)(long)deviceItemType).HasFlag(DeviceItemTypes.HeadModule);
        }

        /// <summary>
        /// Gets the Invisible start position.
        /// </summary>
        /// <param name="availablePositionNumberOfGsdRack">The availablePositionNumber of the GSD rack.</param>
        /// <param name="lastPositionForGsdInContainer">The last position for GSD modules in the container.</param>
        /// <returns></returns>
        private static string GetInvisibleStartPosition(string availablePositionNumberOfGsdRack, int lastPositionForGsdInContainer)
        {
            // Scans from the end and collects the last run of digits, so only the final number of
            // the list matters: "1-8" yields 8 and "0-15" yields 15, and the result starts one
            // past it.
            string start = string.Empty;

            bool isStartPositionNumberFound = false;

            if (!string.IsNullOrEmpty(availablePositionNumberOfGsdRack))
            {
                for (int count = availablePositionNumberOfGsdRack.Length - 1; count >= 0; count--)
                {
                    if (Char.IsNumber(availablePositionNumberOfGsdRack[count]))
                    {
                        isStartPositionNumberFound = true;
                        // Digits are prepended because the scan runs backwards, so "15" is rebuilt
                        // in order.
                        start = availablePositionNumberOfGsdRack[count] + start;
                    }
                    else if (isStartPositionNumberFound)
                    {
                        break;
                    }
                }
            }

            if (start.Length > 0)
            {
                int startPositionNumber = Convert.ToInt32(start) + 1;

                // If the rack already reaches the last position, there is nothing to hide, so the
                // result is an empty string. For example, "1-32" gives 33, which is past 32.
                if (startPositionNumber <= lastPositionForGsdInContainer)
                {
                    return startPositionNumber + "-" + lastPositionForGsdInContainer;
                }
            }


            return string.Empty;
        }

        /// <summary>
        /// Gets the Container maximum availabe position number for GSD.
        /// </summary>
        /// <param name="gsdContainer">The gsd container.</param>
        /// <returns></returns>
        private int ContainerMaxAvailablePositionNumberForGSD(IConfigBase gsdContainer)
        {
            // Reads the first run of digits of InvisiblePositionNumbers and returns one less:
            // "9-32" gives 8 and "1-32;4096" gives 0. An empty or blank value, or one without
            // digits, gives 32.
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            string invisiblePositionNumbers = gsdContainer.AttributeAccess.GetAnyAttribute<string>("InvisiblePositionNumbers", attributeAccessCode, string.Empty);

            if (string.IsNullOrEmpty(invisiblePositionNumbers.Trim()))
            {
                return 32;
            }

            string maxAllowed = string.Empty;
            bool isMaxValueFound = false;

            for (int count = 0; count < invisiblePositionNumbers.Length; count++)
            {
                if (Char.IsNumber(invisiblePositionNumbers[count]))
                {
                    isMaxValueFound = true;
                    maxAllowed += invisiblePositionNumbers[count];
                }
                else if (isMaxValueFound)
                {
                    break;
                }
            }

            if (string.IsNullOrEmpty(maxAllowed))
            {
                return 32;
            }

            // The first hidden position minus one is the last position a module with auto-created
            // siblings may reach.
            return Convert.ToInt32(maxAllowed) - 1;
        }

        /// <summary>
        /// Sets the ident number to the container depends upon the deviceItemType.
        /// </summary>
        /// <param name="gsdContainer">The gsd container.</param>
        /// <param name="gsdModule">The gsd module.</param>
        /// <param name="deviceItemType">Type of the device item.</param>
        /// <returns></returns>
        private bool SetIdentNumber(IConfigBase gsdContainer, IConfigBase gsdModule, DeviceItemTypes deviceItemType)
        {
            // Returns whether every attribute write succeeded. A deviceItemType other than GSD,
            // Submodule or HeadModule writes nothing and returns false.
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool isOkay = false;
            if (deviceItemType == DeviceItemTypes.GSD || deviceItemType == DeviceItemTypes.Submodule)
            {
                // Submodule ident layout, read as a big-endian uint: byte 0 is 0xF0, byte 1 the
                // first byte of ConfigIdentifier, byte 2 zero and byte 3 the IoType. A
                // ConfigIdentifier starting with 0x13 and IoType 1 give 0xF0130001.
                Byte[] pnModuleIdent = new Byte[4] { 0xf0, 0x00, 0x00, 0x00 };
                object value = gsdModule.AttributeAccess.GetGenericAttribute("ConfigIdentifier", accessCode);

                // A missing or empty ConfigIdentifier, or a missing IoType, returns false without
                // writing anything.
                if (!accessCode.IsOkay)
                {
                    return isOkay;
                }

                // The explicit cast throws InvalidCastException if ConfigIdentifier holds
                // something other than a CoreBlob.
                CoreBlob configIdentifier = (CoreBlob)value;

                if (configIdentifier.Length <= 0)
                {
                    return isOkay;
                }

                byte[] configIdentifierList = configIdentifier.ReadToArray();

                if (configIdentifierList.Length == 0)
                {
                    return isOkay;
                }

                pnModuleIdent[1] = configIdentifierList[0];
                pnModuleIdent[2] = 0x00;
                pnModuleIdent[3] = 0x00;
                accessCode.Reset();
                object ioTypeValue = gsdModule.AttributeAccess.GetGenericAttribute("IoType", accessCode);

                if (!accessCode.IsOkay || ioTypeValue == null)
                {
                    return isOkay;
                }
                // Convert.ToByte throws OverflowException for an IoType outside 0 to 255.
                pnModuleIdent[3] |= Convert.ToByte(ioTypeValue);

                uint pnModuleIdentNumber = 0x00;
                //The IoType value for the GSDContainer (head module) is 64 which has to be ignored on assigning PNModuleIdentNumber
                //This ensures the case of the head having the same GSD ident number as the slave

                int positionNumber = gsdModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);

                // IoType 64 at a real position (not -1 and not 4096) keeps only the 0xF0 byte,
                // which gives 0xF0000000.
                if (positionNumber != -1 && positionNumber != 4096 && Convert.ToInt16(ioTypeValue) == 64)
                {
                    pnModuleIdentNumber = (uint)pnModuleIdent[0] << 24;
                }
                else
                {
                    pnModuleIdentNumber = ((uint)pnModuleIdent[0] << 24)
                        | ((uint)pnModuleIdent[1] << 16)
                        | ((uint)pnModuleIdent[2] << 8)
                        | pnModuleIdent[3];
                }
                accessCode.Reset();

                // An existing PnSubmoduleIdentNumber is overwritten; otherwise the attribute is
                // added.
                gsdModule.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", accessCode);
                if (accessCode.IsOkay)
                {
                    isOkay = gsdModule.AttributeAccess.SetAnyAttribute<uint>("PnSubmoduleIdentNumber", pnModuleIdentNumber).IsOkay;
                }
                else
                {
                    isOkay = gsdModule.AttributeAccess.AddAnyAttribute<uint>("PnSubmoduleIdentNumber", null, pnModuleIdentNumber) == AddAttributeReturnCode.Success;
                }
            }
            else if (deviceItemType == DeviceItemTypes.HeadModule)
            {
                // In the head module path, GSDIdentNumber is added to 0xFF000000 for the
                // container's PnModuleIdentNumber, and to 0xFF010000 for the module's
                // PnModuleIdentNumber and PnSubmoduleIdentNumber. GSDIdentNumber 0x1234 gives
                // 0xFF001234 and 0xFF011234.
                uint gsdIdentNumber = gsdModule.AttributeAccess.GetAnyAttribute<uint>("GSDIdentNumber", accessCode, 0u);
                if (accessCode.IsOkay)
                {
                    isOkay = gsdContainer.AttributeAccess.SetAnyAttribute<uint>("PnModuleIdentNumber", 0xFF000000u + gsdIdentNumber).IsOkay;

                    accessCode.Reset();
                    gsdModule.AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", accessCode, 0);
                    if (accessCode.IsOkay)
                    {
                        // Once a write fails, the short-circuit && skips the remaining writes and
                        // the result stays false.
                        isOkay = isOkay && gsdModule.AttributeAccess.SetAnyAttribute<uint>("PnModuleIdentNumber", 0xFF010000u + gsdIdentNumber).IsOkay;
                    }
                    else
                    {
                        isOkay = isOkay && gsdModule.AttributeAccess.AddAnyAttribute<uint>("PnModuleIdentNumber", null, 0xFF010000u + gsdIdentNumber) == AddAttributeReturnCode.Success;
                    }

                    accessCode.Reset();
                    gsdModule.AttributeAccess.GetAnyAttribute<int>("PnSubmoduleIdentNumber", accessCode, 0);
                    if (accessCode.IsOkay)
                    {
                        isOkay = isOkay && gsdModule.AttributeAccess.SetAnyAttribute<uint>("PnSubmoduleIdentNumber", 0xFF010000u + gsdIdentNumber).IsOkay;
                    }
                    else
                    {
                        isOkay = isOkay && gsdModule.AttributeAccess.AddAnyAttribute<uint>("PnSubmoduleIdentNumber", null, 0xFF010000u + gsdIdentNumber) == AddAttributeReturnCode.Success;
                    }
                }
            }

            return isOkay;
        }

        /// <summary>
        /// GetPnSubSlotNumber
        /// </summary>
        /// <param name="configAttributes"></param>
        /// <param name="attributeProperties"></param>
        /// <param name="accessCode"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private int GetPnSubSlotNumber(IConfigObject configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, int defaultValue)
        {
            // Getter of the computed PnSubslotNumber attribute added in
            // AddAttributePnsubSlotNumber; only the object argument is used. Calls for all modules
            // hooked by this instance are serialised by thisLock.
            lock (thisLock)

            {
                int pnSubSlotNumber = 0;
                IDeviceItemData deviceItemData = (IDeviceItemData)configAttributes.ConfigObject.CoreObject.GetAttributeSet(typeof(IDeviceItemData), false);
                if (deviceItemData != null)
                {
                    pnSubSlotNumber = deviceItemData.PositionNumber;
                }
                // PositionNumber plus one: position 3 gives subslot 4, and a module without device
                // item data gives 1.
                return (pnSubSlotNumber + 1);
            }
        }

        /// <summary>
        /// Method is responsible for returning GSD Rack hw config name (first rack should be HM).
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void GetGsdHwConfigName(IMethodData methodData)
        {
            if (methodData == null || methodData.ConfigObject == null)
            {
                return;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();

            // Returns a 32-byte array holding the ASCII name of the first head module among the
            // container's elements, at most 24 characters and zero-padded. With no head module,
            // all 32 bytes are zero.
            ICoreObjectCollection coreObjects = methodData.ConfigObject.CoreObject.GetLinkedObjects(HWObjectData.Elements);

            byte[] b = new Byte[32];

            foreach (ICoreObject coreObject in coreObjects)
            {
                if (coreObject != null && IsHeadModule(coreObject.GetConfigObject().ConfigObjectType))
                {
                    String name = coreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<string>("Name", accessCode, String.Empty).Trim();

                    /*check and prevent the moduleName to exceed length > 24
                    * Currently limiting the Hardware object name to be restricted to 24 characters as TypeName is the basis for Name , and the Max supported length for the HW name is 24
                    * In this case if the name length is > 24 , Truncating the name to 24 characters.
                    */
                    if (name.Length > 24)
                    {
                        name = name.Substring(0, 24);
                    }

                    // ASCII encoding replaces characters outside 0 to 127 with '?', one byte per
                    // character, so 24 characters always fit in the 32-byte array.
                    Encoding.ASCII.GetBytes(name).CopyTo(b, 0);

                    break;
                }
            }

            // The array is returned even when no head module was found.
            methodData.ReturnValue = b;
        }

        /// <summary>
        /// Method is responsible for returning SBD block of GSD.
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void GetDataForGsdParameterBlock(IMethodData methodData)
        {
            // Registered per module as GetSlotBlock. Head modules get a block with only the 128
            // section and the DPX data; other modules get the 128 and 129 sections.
            if (methodData == null || methodData.ConfigObject == null)
            {
                return;
            }

            BlobCreator creator;

            IConfigBase gsdModule = methodData.ConfigObject;

            if (IsHeadModule(gsdModule.ConfigObjectType))
            {
                creator = GetSDBDataForGsdHeadModule(gsdModule);
            }
            else
            {
                creator = GetSDBDataForGsdSlave(gsdModule);
            }

            if (creator != null)
            {
                methodData.ReturnValue = creator.ToByteArray();
                return;
            }
            methodData.ReturnValue = null;
        }

        /// <summary>
        /// Method is responsible for returning SBD block of GSD Container.
        /// </summary>
        /// <param name="gsdModule">The GSD head module</param>
        private BlobCreator GetSDBDataForGsdHeadModule(IConfigBase gsdModule)
        {
            // Collects UserPrmData_DPXStatus first, then UserPrmData_1, UserPrmData_2 and so on
            // until a read returns null. Empty or non-blob values are skipped but do not stop the
            // sequence.
            AttributeAccessCode accessCode = new AttributeAccessCode();

            List<byte[]> listUserParamData = new List<byte[]>();

            short s7TypeCode = GetS7TypeCodeOfGSD(gsdModule);

            //set DPX data first.
            object dpx = gsdModule.AttributeAccess.GetGenericAttribute("UserPrmData_DPXStatus", accessCode);
            CoreBlob userPrmDataDPXStatus = dpx as CoreBlob;

            if (userPrmDataDPXStatus != null && userPrmDataDPXStatus.Length > 0)
            {
                byte[] bytes = userPrmDataDPXStatus.ReadToArray();
                listUserParamData.Add(bytes);
            }

            int iteration = 1;
            // The attribute is read twice per step: once to test for null, then again as a
            // CoreBlob.
            while (gsdModule.AttributeAccess.GetGenericAttribute("UserPrmData_" + iteration.ToString(), accessCode) != null)
            {
                accessCode.Reset();
                CoreBlob coreBlob = gsdModule.AttributeAccess.GetGenericAttribute("UserPrmData_" + iteration.ToString(), accessCode) as CoreBlob;
                if (coreBlob != null && coreBlob.Length > 0)
                {
                    byte[] bytes = coreBlob.ReadToArray();
                    listUserParamData.Add(bytes);
                }
                iteration++;
                accessCode.Reset();
            }

            accessCode.Reset();

            // Capacity example: blobs of 3 and 6 bytes give 9 data bytes, padded to 12, plus 8
            // gives 20, so the capacity is 32. The bytes actually written are 6 header bytes, 6
            // block header bytes and the 9 data bytes. Without user data the capacity is 12.
            int ds128FuelByteLength = 0;
            int blockCapacity = 0;
            if (listUserParamData.Count > 0)
            {
                int totalByteLength = 0;
                foreach (byte[] userPrmData in listUserParamData)
                {
                    totalByteLength += userPrmData.Length;
                    // ds128FuelByteLength ends as the unpadded total, which becomes the length
                    // byte of the 128 header.
                    ds128FuelByteLength = totalByteLength;
                }

                if (totalByteLength % 4 != 0)
                {
                    totalByteLength = totalByteLength + 4 - totalByteLength % 4;
                }
                totalByteLength += 8;
                blockCapacity = 12 + totalByteLength;
            }
            else
            {
                blockCapacity = 12;
            }

            BlobCreator creator = new BlobCreator(blockCapacity);
            creator.BigEndian = true;

            // The block count is 1 with user data and 0 without.
            int dsCount = 0;
            if (listUserParamData.Count > 0)
            {
                dsCount++;
            }

            GetParameterBlockHeader(creator, dsCount, s7TypeCode);

            if (listUserParamData.Count > 0)
            {
                // The 128 data starts at offset 12, right after the 6-byte parameter header and
                // this 6-byte block header.
                GetDs128BlockHeader(creator, 12, ds128FuelByteLength);
                GetDs128BlockParamData(creator, listUserParamData);
            }
            return creator;

        }

        /// <summary>
        /// Method is responsible for returning SBD block of GSD slave.
        /// </summary>
        /// <param name="gsdModule">The GSD slave module</param>
        private BlobCreator GetSDBDataForGsdSlave(IConfigBase gsdModule)
        {
            // The same UserPrmData_n collection as for head modules, but without the DPXStatus
            // blob.
            int iteration = 1;
            AttributeAccessCode accessCode = new AttributeAccessCode();

            List<byte[]> listUserParamData = new List<byte[]>();

            short s7TypeCode = GetS7TypeCodeOfGSD(gsdModule);

            while (gsdModule.AttributeAccess.GetGenericAttribute("UserPrmData_" + iteration.ToString(), accessCode) != null)
            {
                accessCode.Reset();
                CoreBlob coreBlob = gsdModule.AttributeAccess.GetGenericAttribute("UserPrmData_" + iteration.ToString(), accessCode) as CoreBlob;
                if (coreBlob != null && coreBlob.Length > 0)
                {
                    byte[] bytes = coreBlob.ReadToArray();
                    listUserParamData.Add(bytes);
                }
                iteration++;
                accessCode.Reset();
            }

            // With user data, totalBlocks is 2, the 128 data starts at 6 + 6*2 = 18 and the 129
            // data at 18 plus the user data length. For 10 bytes of user data and a 3-byte
            // ConfigIdentifier: headers at 0, 6 and 12, 128 data at 18 to 27, 129 data at 28 to
            // 30, in a 42-byte buffer (24 + 18). Without user data, the 129 data starts at 12.
            short dataDs128HeaderOffset = 0;
            int totalDs128Length = 0;
            int totalBlocks = 1;//Currently only one block exists if listUserParamData.Count > 0
            if (listUserParamData.Count > 0)
            {
                foreach (byte[] val in listUserParamData)
                {
                    totalDs128Length += val.Length;
                }
                dataDs128HeaderOffset = Convert.ToInt16(totalDs128Length + 8);
                totalBlocks++;
            }

            // ConfigIdentifier falls back to the persistent expando attribute set when the generic
            // read returns null.
            object configIdentifierValue = gsdModule.AttributeAccess.GetGenericAttribute("ConfigIdentifier", accessCode);
            if (configIdentifierValue == null)
            {
                CoreAttributeAccess.GetAttribute<object>(gsdModule.CoreObject, "ConfigIdentifier", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out configIdentifierValue, null, true);
            }

            CoreBlob configIdentifier = configIdentifierValue as CoreBlob;
            byte[] configIdentifierList = null;
            int configIdentifierLength = 0;
            // A missing or empty identifier still produces a 129 header, with length 0 and no
            // data.
            if (configIdentifier != null && configIdentifier.Length > 0)
            {
                configIdentifierList = configIdentifier.ReadToArray();
                configIdentifierLength = configIdentifierList.Length;
            }

            // Capacity 24 covers three 6-byte headers plus 6 spare bytes; dataDs128HeaderOffset
            // adds the user data length plus 8.
            BlobCreator creator = new BlobCreator(24 + dataDs128HeaderOffset);
            creator.BigEndian = true;

            GetParameterBlockHeader(creator, totalBlocks, s7TypeCode);
            // Header offsets count 6 bytes for the parameter header plus 6 per block header, so
            // the first data byte follows the last header.
            short ds128HeaderOffset = Convert.ToInt16(6 + 6 * totalBlocks);

            if (listUserParamData.Count > 0)
            {
                GetDs128BlockHeader(creator, ds128HeaderOffset, totalDs128Length);
            }

            short ds129HeaderOffset = Convert.ToInt16(6 + 6 * totalBlocks + totalDs128Length);
            GetDs129BlockHeader(creator, ds129HeaderOffset, configIdentifierLength);

            if (listUserParamData.Count > 0)
            {
                //Set paramData for DS_128
                GetDs128BlockParamData(creator, listUserParamData);
            }

            if (configIdentifierList != null)
            {
                //set paramData for DS_129
                GetDs129BlockParamData(creator, configIdentifierList);
            }
            return creator;
        }

        /// <summary>
        /// Method is responsible for returning SBD parameter block header.
        /// </summary>
        private void GetParameterBlockHeader(BlobCreator creator, int dsCount, short s7TypeCode)
        {
            // The 6-byte parameter header is 0, 2, 0, the block count, then S7TypeCode as a short;
            // both callers set the creator to big-endian before calling.
            creator.SerializeByte((byte)0);
            creator.SerializeByte((byte)2);
            creator.SerializeByte((byte)0);

            creator.SerializeByte((byte)dsCount);
            creator.SerializeShort(s7TypeCode);
        }

        /// <summary>
        /// Method is responsible for returning SBD Ds128 block header.
        /// </summary>
        private void GetDs128BlockHeader(BlobCreator creator, short Ds128HeaderOffset, int ds128FuelByteLength)
        {
            // Each block header is 6 bytes: the offset as a short, the block number, the data
            // length as one byte and two zero bytes. The byte cast keeps only the low 8 bits of a
            // length above 255.
            creator.SerializeShort(Ds128HeaderOffset);
            creator.SerializeByte((byte)128);
            creator.SerializeByte((byte)(ds128FuelByteLength));
            creator.SerializeByte((byte)0);
            creator.SerializeByte((byte)0);
        }

        /// <summary>
        /// Method is responsible for returning SBD Ds129 block header.
        /// </summary>
        private void GetDs129BlockHeader(BlobCreator creator, short Ds129HeaderOffset, int configIdentifierLength)
        {
            // Same layout as the 128 header, with block number 129 and the ConfigIdentifier
            // length.
            creator.SerializeShort(Ds129HeaderOffset);
            creator.SerializeByte((byte)129);
            creator.SerializeByte((byte)(configIdentifierLength));
            creator.SerializeByte((byte)0);
            creator.SerializeByte((byte)0);
        }
        /// <summary>
        /// Method is responsible for creating SBD Ds128 paramData.
        /// </summary>
        private void GetDs128BlockParamData(BlobCreator creator, List<byte[]> listUserParamData)
        {
            // Blobs are written back to back in list order, with no separators or padding bytes.
            foreach (byte[] userParamData in listUserParamData)
            {
                foreach (byte val in userParamData)
                {
                    creator.SerializeByte(val);
                }
            }
        }

        /// <summary>
        /// Method is responsible for creating SBD Ds129 paramData.
        /// </summary>
        private void GetDs129BlockParamData(BlobCreator creator, byte[] configIdentifierList)
        {
            for (int i = 0, arrayLength = configIdentifierList.Length; i < arrayLength; i++)
            {
                creator.SerializeByte(configIdentifierList[i]);
            }
        }

        /// <summary>
        ///Run for existing projects. get GSD containers and handle CopyInit/MoveInit events
        /// </summary>
        /// <param name="gsdContainer"></param>
        void RunForOpenProject(ICoreObject gsdContainer)
        {
            // Starts from the ACF's own core object, takes the first Parent-linked object and
            // scans its Children; only children whose IsGSDContainer reads true are processed.
            if (gsdContainer == null)
            {
                return;
            }
            ICoreObjectCollection coreObjectCollection = gsdContainer.GetLinkedObjects(DeviceItemData.Parent);

            if (coreObjectCollection == null || coreObjectCollection.Count <= 0)
            {
                return;
            }
            ICoreObjectCollection containers = coreObjectCollection[0].GetLinkedObjects(DeviceItemData.Children);

            if (containers == null || containers.Count <= 0)
            {
                return;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();

            foreach (ICoreObject coreObject in containers)
            {
                accessCode.Reset();
                bool isGsdContainer = coreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("IsGSDContainer", accessCode);
                if (isGsdContainer)
                {
                    ICoreObjectCollection hwObjects = coreObject.GetLinkedObjects(HWObjectData.Elements);
                    if (hwObjects != null && hwObjects.Count > 0)
                    {
                        foreach (ICoreObject module in hwObjects)
                        {
                            int positionNumber = 0;
                            // A module without device item data counts as position 0 and is
                            // processed.
                            IDeviceItemData deviceItemData = (IDeviceItemData)module.GetAttributeSet(typeof(IDeviceItemData), false);

                            if (deviceItemData != null)
                            {
                                positionNumber = deviceItemData.PositionNumber;
                            }

                            // Modules at 4096, the service submodule position used in
                            // OnPlugOfGSDHeadModule, are skipped. Every other module gets
                            // PnSubslotNumber, GetSlotBlock and the diagnostics attribute, and
                            // head modules also get the copy and move hooks.
                            if (positionNumber != 4096)
                            {
                                if (IsHeadModule(module.GetConfigObject().ConfigObjectType))
                                {
                                    // Remove-then-add keeps a single copy and move subscription
                                    // per head module if this walk runs again.
                                    module.GetConfigObject().BaseActions.CopyInit -= CopyInitHM;
                                    module.GetConfigObject().BaseActions.MoveInit -= MoveInitHM;

                                    module.GetConfigObject().BaseActions.CopyInit += CopyInitHM;
                                    module.GetConfigObject().BaseActions.MoveInit += MoveInitHM;
                                }
                                AddAttributePnsubSlotNumber(module.GetConfigObject());
                                AddGetSlotBlockMethod(module.GetConfigObject());
                                AddDiagnosticsCapabilitiesToGsdPASlave(module);
                            }
                        }
                        // Collections obtained from GetLinkedObjects are disposed after use.
                        hwObjects.Dispose();
                    }
                }
            }
            containers.Dispose();
            coreObjectCollection.Dispose();
        }

        /// <summary>
        /// Get S7TypeCode of the GSD
        /// </summary>
        /// <param name="gsdModule"></param>
        /// <returns></returns>
        private short GetS7TypeCodeOfGSD(IConfigBase gsdModule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // S7TypeCode defaults to 0 when the attribute cannot be read.
            return gsdModule.AttributeAccess.GetAnyAttribute<short>("S7TypeCode", accessCode, (short)0);
        }

        /// <summary>
        ///Add "GetSlotBlock" method runtime in runtime
        /// </summary>
        /// <param name="module"></param>
        private bool AddGetSlotBlockMethod(IConfigBase module)
        {
            bool isMethodExists = false;
            // Registered method names are compared by their ToString.
            foreach (object methodName in module.BaseActions.GetMethods())
            {
                if (methodName.ToString() == "GetSlotBlock")
                {
                    isMethodExists = true;
                    break;
                }
            }

            if (!isMethodExists)
            {
                module.BaseActions.RegisterMethod("GetSlotBlock", GetDataForGsdParameterBlock);
            }

            // Returns true only when GetSlotBlock was newly registered, false when it already
            // existed.
            return !isMethodExists;
        }

        /// <summary>
        /// Add the "PnsubSlotNumber" attribute explicitly
        /// </summary>
        /// <param name="module"></param>
        private bool AddAttributePnsubSlotNumber(IConfigBase module)
        {
            // The attribute is computed on read through GetPnSubSlotNumber rather than stored.
            // Returns true only if it was newly added and the return code includes Success.
            bool isExists = module.AttributeAccess.Attributes.Contains("PnSubslotNumber");

            if (!isExists)
            {
                AddAttributeReturnCode added = module.AttributeAccess.AddAnyAttribute<int>("PnSubslotNumber", GetPnSubSlotNumber, null);
                return FlagsEnumUtility.Is<AddAttributeReturnCode>(added, AddAttributeReturnCode.Success);
            }

            return false;
        }

        /// <summary>
        /// This method adds a diagnostics capability attribute to the GSD module
        /// </summary>
        /// <param name="gsdPaSlave">GSD PA slave</param>
        private void AddDiagnosticsCapabilitiesToGsdPASlave(ICoreObject gsdPaSlave)
        {
            bool hasDiagnosticsCapabilitiesAttribute;
            // A failed read, which includes a missing attribute, adds c_SDiagQualityCodeRequired
            // to the persistent expando set with the value false; an existing value is left
            // unchanged.
            if (CoreAttributeAccess.GetAttribute<bool>(gsdPaSlave, c_SDiagQualityCodeRequired, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out hasDiagnosticsCapabilitiesAttribute, false, true) != CoreAttributeAccess.AccessCode.Success)
            {
                CoreAttributeAccess.AddAttribute<bool>(gsdPaSlave, c_SDiagQualityCodeRequired, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", false, false);
            }
        }
    }
}
