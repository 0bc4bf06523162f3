using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// Abstract class for every Im Module (this is not a DCI IM Module)
    /// </summary>
    public abstract class AcfImModule : AcfObjectTypeBase, IAcfImModule
    {
        private ActionInitEventHandler m_OnCopyInit = null;

        protected const string SourceRackForImModule = "SourceRackForImModule";
        private ActionInitEventHandler m_OnMoveInit = null;

        private ActionInitEventHandler m_OnDeleteInit = null;
        private ConfigObjectEventHandler m_OnLinkDeleted = null;

        private ActionInitEventHandler m_OnCreateInit = null;

        private MethodCallback m_MethodCheckConsistency = null;

        #region AcfObjectTypeBase Members

        /// <summary>
        /// Initializes a new instance of the AcfImModule class.
        /// </summary>
        protected AcfImModule(IAcfInfo acfInfo)
            : base(acfInfo) { }
        #endregion

        /// <summary>
        /// Gets the Rack of this Im Module.
        /// </summary>
        protected IConfigBase Rack
        {
            // Null when the module is not plugged into a container; callers such as CreateFinal
            // check this before pasting.
            get { return ((IConfigObject)ConfigObject).LinkAccess.GetLinkedObject((int)DeviceItemData.Container); }
        }
        
        private bool SupportsCommunicationBus
        {
            get { return GetSupportsCommunicationBus( ConfigObject ); }
        }

        /// <summary>
        /// Pastes the module into the given rack.
        /// </summary>
        protected abstract void PasteIntoRack(IConfigBase targetRack);

        /// <summary>
        /// Determines whether the module can be moved or copied.
        /// </summary>
        protected abstract bool CanMoveOrCopy(IPasteActionData PasteData);

        /// <summary>
        /// Gets the collection of all Ims connected to the ports of this module.
        /// </summary>
        public virtual IConfigObjectCollection ImPorts
        {
            get
            {
                // Resolved through the link navigator on every access, so each read returns the
                // current set of linked ports.
                return ((IConfigObject)ConfigObject).LinkAccess.GetObjects(LinkNavigator.LinkNavigatorNamespace, "GetElementsStatic");
            }
        }

        /// <summary>
        /// Gets the Im type Group id of this module.
        /// </summary>
        public virtual ImTypeGroupId ImTypeGroupIdProperty
        {
            get
            {
                // Base modules belong to no group; ImFamilyRule compares this value, so subclasses
                // must override it to be connectable.
                return ImTypeGroupId.None;
            }
        }

        /// <summary>
        /// Disconnect all Im connections. Only DCI overwrites this method.
        /// </summary>
        public virtual void DisconnectImModule()
        {
        }

        /// <summary>
        /// Init the object
        /// </summary>
        /// <param name="mgr">The ACF manager for this acf instance.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            // Event handlers are wired before the null check on mgr, so they are registered even
            // when no manager is supplied.
            InitActions();

            if (null == mgr) return;
            IBaseActions baseActions = ((IConfigObject)((IConfigObject)mgr).ConfigObject).BaseActions;

            if (null != baseActions)
            {
                // Register method for disconnecting module, e.g. for openness Device.Delete()
                baseActions.RegisterMethod("ImDisconnectModule", new MethodCallback(GenericMethodDisconnectModule));
                // These names must match the UnregisterMethod calls in PrepareRemove.
                baseActions.RegisterMethod("ImGetPorts", new MethodCallback(GenericMethodGetPorts));
            }
        }
        
        /// <summary>
        /// Gets called before the ACF object is removed
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();
            // Unhooks the handlers added by InitActions so a removed facet is no longer called by
            // later actions.
            CloseActions();

            IBaseActions baseActions = ((IConfigObject)AcfManager).BaseActions;

            if (null != baseActions)
            {
                baseActions.UnregisterMethod("ImDisconnectModule");
                baseActions.UnregisterMethod("ImGetPorts");
            }
        }

        /// <summary>
        /// Checks the consistency of the im module.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        protected virtual void MethodCheckConsistency(IMethodData methodData)
        {
            if (null == methodData)
            {
                return;
            }

            // The cast throws if the method data is of another kind; only consistency-check data
            // is expected here.
            ICheckConsistencyMethodData checkData = (ICheckConsistencyMethodData)methodData;

            foreach (IConfigBase innerObject in ImPorts)
            {
                ((IConfigObject)innerObject).BaseActions.CallMethod(methodData);
                // Each port's result is copied onto the module, so the module ends with the return
                // code of the last port checked, not a combined one.
                checkData.SetReturnCode(ConfigObject, checkData.GetReturnCode(innerObject));
            }
        }

        /// <summary>
        /// Return the Rack number. If no rack exists the function returns -1.
        /// </summary>
        /// <param name="rack">The rack.</param>
        protected int GetRackNumber(IConfigBase rack)
        {
            // -1 means "no rack" both for a null argument and for an object that is not a rack
            // device item.
            int rackNumber = -1;
            if (null == rack)
            {
                return rackNumber;
            }
            if ( DeviceItemType.IsDeviceItem(rack) && DeviceItemType.IsRack(rack) )
            {
                // A missing PositionNumber attribute also yields -1.
                rackNumber = rack.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
            }

            return rackNumber;
        }

        /// <summary>
        /// Get a specific rack within a hardware configuration.
        /// </summary>
        /// <param name="rackNumber">The rack number.</param>
        protected virtual IConfigBase GetRack(int rackNumber)
        {
            // The station is taken as the parent of this module's config object.
            IConfigObject owner = (IConfigObject)((IConfigObject)((IConfigObject)AcfManager).ConfigObject).LinkAccess.ParentObject;
            return GetRack(rackNumber, owner);
        }

        /// <summary>
        /// Get a specific rack within a hardware configuration.
        /// </summary>
        /// <param name="rackNumber">The rack number.</param>
        /// <param name="station">The station.</param>
        protected IConfigBase GetRack(int rackNumber, IConfigBase station)
        {
            if (null != station)
            {
                IConfigObjectCollection coll = station.LinkAccess.GetObjects(LinkNavigator.LinkNavigatorNamespace, "GetDeviceItemsStatic");
                foreach (IConfigBase socket in coll)
                {
                    // Only sockets that are racks with the requested position number match; the -1
                    // default never matches a real position number.
                    if (DeviceItemType.Get((IConfigObject)socket).Rack && rackNumber == ((IConfigObject)socket).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1))
                    {
                        // A rack without a container link is skipped, so an unplugged rack with
                        // the right number is not returned.
                        if (null != ((IConfigObject)socket).LinkAccess.GetLinkedObject((int)DeviceItemData.Container))
                        {
                            return socket;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Checks the cps with communication bus in rack.
        /// </summary>
        /// <param name="rack">The rack.</param>
        protected bool CheckCPsWithCommunicationBusInRack(IConfigBase rack)
        {
            // True when this module itself supports the communication bus, or when no function
            // module in the rack does.
            return this.SupportsCommunicationBus || !this.HasAnyCpWithCommunicationBusInRack(rack);
        }
        /// <summary>
        /// Check whether there are CPs with communication bus in the given rack
        /// </summary>
        private bool HasAnyCpWithCommunicationBusInRack(IConfigBase container)
        {
            foreach (IConfigBase module in NavigationUtilities.GetModulesOfRack(
                                container,
                                AttributeValues.DeviceItemTypes.FunctionModule))
            {
                if (this.GetSupportsCommunicationBus( module ))
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Determines whether [supports communication bus] [the specified item].
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		///   <c>true</c> if the specified item supports communication bus; otherwise, <c>false</c>.
		/// </returns>
        private bool GetSupportsCommunicationBus( IConfigBase item )
        {
            AttributeAccessCode aac = new AttributeAccessCode();
            // aac records whether the attribute read succeeded; the default 0 alone cannot tell
            // "unset" from "no bus".
            uint CommunicationBus = ((IConfigObject)item).AttributeAccess.GetAnyAttribute<uint>("CommunicationBus", aac, 0);
            // Since for PK16-device S7-1200, GetAnyAttribute always returns ATTRIBUTE_UNDEFINED even if it's set as CommunicationBus to use 0x1, so add aac.IsOkay to make sure not calculate CommunicationBus if GetAnyAttribute is ATTRIBUTE_UNDEFINED
            return aac.IsOkay && ( CommunicationBus & ( uint )CommunicationBusEnum.PointToPointComm ) != 0;
        }

        private void InitActions()
        {
            IBaseActions baseActions = ((IConfigObject)ConfigObject).BaseActions;

            m_OnCopyInit = new ActionInitEventHandler(OnCopyInit);
            m_OnMoveInit = new ActionInitEventHandler(OnMoveInit);
            m_OnDeleteInit = new ActionInitEventHandler(OnDeleteInit);
            m_OnCreateInit = new ActionInitEventHandler(OnCreateInit);

            // Register handlers for actions
            baseActions.CopyInit += m_OnCopyInit;
            baseActions.MoveInit += m_OnMoveInit;
            baseActions.DeleteInit += m_OnDeleteInit;
            baseActions.CreateInit += m_OnCreateInit;

            // Register multicast method for "ConsistencyCheck" event
            m_MethodCheckConsistency = new MethodCallback(MethodCheckConsistency);
            // Registered with priority 1000; CloseActions must unregister with the same name and
            // priority to remove it.
            baseActions.RegisterMulticastMethod("CheckConsistency", 1000, m_MethodCheckConsistency);

            // Register handler for link deleted event
            m_OnLinkDeleted = new ConfigObjectEventHandler(OnLinkDeleted);
            ((IConfigObject)ConfigObject).Events.LinkDeleted += m_OnLinkDeleted;
        }

        private void CloseActions()
        {
            IBaseActions baseActions = ((IConfigObject)ConfigObject).BaseActions;
            if (null != m_OnCopyInit)
            {
                baseActions.CopyInit -= m_OnCopyInit;
                m_OnCopyInit = null;
            }
            if (null != m_OnMoveInit)
            {
                baseActions.MoveInit -= m_OnMoveInit;
                m_OnMoveInit = null;
            }
            if (null != m_OnDeleteInit)
            {
                baseActions.DeleteInit -= m_OnDeleteInit;
                m_OnDeleteInit = null;
            }
            if (null != m_OnCreateInit)
            {
                baseActions.CreateInit -= m_OnCreateInit;
                m_OnCreateInit = null;
            }

            // Unregistered unconditionally, unlike the handlers above, which are guarded by null
            // checks.
            baseActions.UnregisterMulticastMethod( "CheckConsistency", 1000, m_MethodCheckConsistency );

            if (null != m_OnLinkDeleted)
            {
                ((IConfigObject)ConfigObject).Events.LinkDeleted -= m_OnLinkDeleted;
                m_OnLinkDeleted = null;
            }
        }

        private void OnCreateInit(object sender, ActionInitEventArgs e)
        {
            ICreateActionData data = (ICreateActionData)e.ActionData;

            // NotNow is treated like OK so a deferred create still gets its post-create step.
            if ((ActionReturnCode.Okay == data.ReturnCode) ||
                (ActionReturnCode.NotNow == data.ReturnCode))
            {
                e.ActionManager.RegisterForStep((int)ActionSteps.PostCreate, new ActionStepCallback(CreateFinal));
            }
            else
            {
                // Any other code is forced to NotOK, turning earlier warnings into a failure.
                data.ReturnCode = ActionReturnCode.NotOk;
            }
        }

        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData data = (IPasteActionData)e.ActionData;

            if ((ActionReturnCode.Okay == data.ReturnCode) ||
                (ActionReturnCode.NotNow == data.ReturnCode))
            {
                // Returning false from CanMoveOrCopy vetoes the whole copy through the shared
                // return code.
                if (CanMoveOrCopy(data))
                {
                    e.ActionManager.RegisterForStep((int)ActionSteps.PostCreate, new ActionStepCallback(PasteFinal));
                }
                else
                {
                    data.ReturnCode = ActionReturnCode.NotOk;
                }
            }
        }

        private void CreateFinal(int stepNo, IActionData data)
        {
            // Only acts when this module is the container in the create, i.e. the item being
            // created itself.
            if (0 != (((IItemizedActionData)(ICreateActionData)data).GetRoles(ConfigObject) & ActionObjectRoles.Container))
            {
                if (null != Rack)
                {
                    PasteIntoRack(Rack);
                }
            }
        }

        private void OnMoveInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData data = (IPasteActionData)e.ActionData;

            if ((ActionReturnCode.Okay == data.ReturnCode) || ( ActionReturnCode.NotNow == data.ReturnCode ))
            {
                if ( this.CanMoveOrCopy( data ) )
                {
                    // Removed first so Add does not fail when the key is already present from an
                    // earlier move in the same action.
                    e.ActionData.CustomArguments.Remove(SourceRackForImModule);
                    // The source rack is stored now because after the move Rack already points at
                    // the target.
                    e.ActionData.CustomArguments.Add(SourceRackForImModule, this.Rack);
                    e.ActionManager.RegisterForStep((int)ActionSteps.PostCreate, new ActionStepCallback(PasteFinal));
                }
                else
                {
                    data.ReturnCode = ActionReturnCode.NotOk;
                }
            }

        }

		private void OnDeleteInit(object sender, ActionInitEventArgs e)
		{
            // register for pre-delete event
            e.ActionManager.RegisterForStep((int)ActionSteps.PreDelete, new ActionStepCallback(DeletePreDelete));
		}

        private void DeletePreDelete(int stepNo, IActionData data)
        {
            DisconnectImModule();
        }

		/// <summary>
		/// Gets called when the module is pasted.
		/// </summary>
		protected virtual void PasteFinal(int stepNo, IActionData data)
		{
			if (null == data)
				return;

			IPasteActionData pasteData = data as IPasteActionData;
			ActionObjectRoles roles = ((IItemizedActionData)pasteData).GetRoles(ConfigObject);

			// Only the source object of a move or the destination container of a copy is handled;
			// other roles are ignored.
			if (0 != (roles & ActionObjectRoles.SourceObject) ||
				0 != (roles & ActionObjectRoles.DestinationContainer))
				{
					IConfigBase targetRack = Rack;
					
	                if (0 != (roles & ActionObjectRoles.DestinationContainer))
	                {
						// A copy always pastes into the new rack, with no source-rack comparison.
						PasteIntoRack(targetRack); // for copy
						return;
					}

					// use source object for this step!
					IConfigBase/*Socket*/ myRack = data.CustomArguments[SourceRackForImModule] as IConfigBase;
					// For a move, the rack saved in OnMoveInit is compared with the current one.
					PasteFinalMove(targetRack, myRack); // for move
				}
		}

		/// <summary>
		/// Invokes PasteIntoRack() if the object has been moved from one rack to another
		/// Inherited modules may overwrite the method, e. g. for setting certain addresses
		/// </summary>
		/// <param name="targetRack">Rack which module has been inserted into</param>
		/// <param name="myRack">Rack which module has been moved from</param>
		protected virtual void PasteFinalMove(IConfigBase targetRack, IConfigBase myRack)
		{
			// Compared by reference; moving within the same rack skips PasteIntoRack.
			if (targetRack != myRack)
			{
				PasteIntoRack(targetRack);
			}
		}

        private void GenericMethodDisconnectModule(IMethodData methodData)
        {
            // Disconnect all IMs
            DisconnectImModule();
        }

        private void GenericMethodGetPorts(IMethodData methodData)
        {
            // Hands callers the live link-navigator collection used by the consistency check.
            methodData.ReturnValue = ImPorts;
        }

		private void OnLinkDeleted( object sender, ConfigObjectEventArgs e )
		{
			// during UNDO, the predecessor does not exist at this point
			if( !e.CreatedDuringUndo )
			{
				LinkDeletedEventArgs args = ( LinkDeletedEventArgs ) e;

				// remove all IM connections if the message station has been deleted
				if( DeviceItemData.Container == args.Relation.Id &&
					DeviceItemData.Container == args.Relation.Id )
				{
					DisconnectImModule();
				}
			}
		}

        /// <summary>
        /// Returns whether module is connected to a valid rack. This can be used checking things like CP will designated as Point-To-Point in consistency check tools.
        /// By default returns ‘true’.
        /// </summary>
        public virtual bool IsValidRackToConnect(IAcfImPort partnerPort)
        {
            // Subclasses can override this to reject a partner port based on its rack.
            return true;
        }
    }
}
