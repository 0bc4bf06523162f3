/*
 * Implements the UPS8600 IM port, which is a sender unless its subtype is flagged IMReceive. A
 * sender points at its partner through the Receiver relation and a receiver through the Sender
 * relation. InitAcf registers the ImDisconnectPort and ImConnectToPort methods and adds an
 * IsImAutoConnect attribute that reads true, and PrepareRemove unregisters both methods.
 * ConnectToImPort links to a partner only when that partner's opposite link is still empty.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
	[AcfAttribute("AcfImPortUPS8600", 15, 0, 0, 0)]
	public class AcfImPortUPS8600 : AcfImPort
	{
		public override bool IsImSender
		{
			get
			{
				if (Subtype.Get((IConfigObject)ConfigObject).IMReceive)
					return false;
				return true;
			}
		}

		public IConfigBase PartnerImPort
		{
			get
			{
				if (IsImSender)
					return ((IConfigObject)ConfigObject).LinkAccess.GetObjectLink((int)DeviceItemBaseData.Receiver).LinkedObject;
				return ((IConfigObject)ConfigObject).LinkAccess.GetObjectLink((int)DeviceItemBaseData.Sender).LinkedObject;
			}
		}

		public override IConfigBase NeighborImPort
		{
			get
			{
				// Returns the first other IM element of the same owner module, or null if the
				// owner has no other IM element.
				foreach (IConfigBase imPort in ((IAcfImModule)((IConfigObject)this.ImPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule))).ImPorts)
				{
					if (imPort != this.ConfigObject && DeviceItemType.Get((IConfigObject)imPort).IM)
						return imPort;
				}
				return null;
			}
		}

		public AcfImPortUPS8600(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}

		public override void InitAcf(IAcfManager mgr)
		{
			if (null == mgr)
				return;
			base.InitAcf(mgr);
			// In a temporary context only the base setup runs, so no methods or attribute are
			// registered.
			if (((IConfigObject)mgr).ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
				return;
			IAttributeAccess attributeAccess = ((IConfigObject)((IConfigObject)mgr).ConfigObject).AttributeAccess;
			IBaseActions baseActions = ((IConfigObject)((IConfigObject)mgr).ConfigObject).BaseActions;
			if (null != baseActions)
			{
				baseActions.RegisterMethod("ImDisconnectPort", new MethodCallback(this.DisconnectPort));
				baseActions.RegisterMethod("ImConnectToPort", new MethodCallback(this.ConnectPort));
			}
			// The getter callback always answers true, and no setter callback is supplied.
			attributeAccess.AddAnyAttribute<bool>("IsImAutoConnect", new GetAnyAttributeCallback<bool>(this.IsAutoConnectRequired), (SetAnyAttributeCallback<bool>)null);
			attributeAccess.SetAnyAttribute<bool>("IsImAutoConnect", true);
		}

		public override void PrepareRemove()
		{
			IBaseActions baseActions = ((IConfigObject)base.AcfManager).BaseActions;
			if (null == baseActions)
				return;
			baseActions.UnregisterMethod("ImDisconnectPort");
			baseActions.UnregisterMethod("ImConnectToPort");
		}

		protected override bool CanConnectTo(IConfigBase partner)
		{
			if (null == partner)
				return false;
			IAcfImPort singleAcfByInterface = (IAcfImPort)((IConfigObject)((IConfigObject)partner).ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));
			if (null == singleAcfByInterface)
				return false;
			IConfigBase imPortOwner = singleAcfByInterface.ImPortOwner;
			IAcfImModule singleAcfByInterface1 = (IAcfImModule)((IConfigObject)this.ImPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));
			IAcfImModule singleAcfByInterface2 = (IAcfImModule)((IConfigObject)imPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));
			// Both owners must have IAcfImModule ACFs with equal ImTypeGroupIdProperty, and the
			// partner must not already have a partner.
			if (null == singleAcfByInterface1 || null == singleAcfByInterface2 || singleAcfByInterface1.ImTypeGroupIdProperty != singleAcfByInterface2.ImTypeGroupIdProperty || null != singleAcfByInterface.PartnerImPort)
				return false;
			return true;
		}

		private int GetPossiblePositionNumber(IConfigBase module)
		{
			if (null == module)
				return -1;
			// Gives -1 for a null module or when the attribute is missing.
			return ((IConfigObject)module).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
		}

		public override bool ConnectToImPort(IConfigBase partner, bool checkOnly)
		{
			// In online mode nothing is linked and the result is false. A null partner goes
			// straight to ConnectToPartnerPort, which clears this port's link when checkOnly is
			// false.
			if (!this.IsOnlineMode())
			{
				if (null == partner)
					return this.ConnectToPartnerPort(checkOnly, null);
				IConfigBase configBase;
				// The partner's own opposite link is inspected. A receiving partner is checked
				// through its Sender link, and a sending partner through its Receiver link.
				if (Subtype.Get((IConfigObject)partner).IMReceive)
					configBase = ((IConfigObject)partner).LinkAccess.GetObjectLink((int)DeviceItemBaseData.Sender).LinkedObject;
				else
					configBase = ((IConfigObject)partner).LinkAccess.GetObjectLink((int)DeviceItemBaseData.Receiver).LinkedObject;
				// Only an unlinked partner is accepted. Only this port's link is written, not the
				// partner's back-link.
				if (null == configBase)
					return this.ConnectToPartnerPort(checkOnly, ((IConfigObject)partner).ConfigObject);
			}
			return false;
		}

		protected override void MethodCheckConsistency(IMethodData methodData)
		{
			IConfigBase rack = NavigationUtilities.GetRack((IConfigObject)this.ImPortOwner);
			// Continues only for a receiver whose owner is at the lowest available position of its
			// rack.
			if (!this.IsImReceiver || null == rack || AttributeUtilities.GetPositionNumber(this.ImPortOwner) != AttributeUtilities.GetLowestAvailablePositionNumber((IConfigObject)rack))
				return;
			IConfigBase partnerImPort = this.PartnerImPort;
		}

		protected bool ConnectToPartnerPort(bool checkOnly, IConfigBase partnerPort)
		{
			// With checkOnly set nothing is written, and the method still returns true.
			if (!checkOnly)
				((IConfigObject)ConfigObject).LinkAccess.GetObjectLink((int)(this.IsImSender ? DeviceItemBaseData.Receiver : DeviceItemBaseData.Sender)).LinkedObject = (IConfigObject)partnerPort;
			return true;
		}

		private void ConnectPort(IMethodData portData)
		{
			this.GenericMethodConnectToPort(portData);
		}

		private void DisconnectPort(IMethodData portData)
		{
			// The "Check" argument is cast directly to bool. When it is true no link is touched
			// and ReturnValue is false.
			bool check = (bool)portData.Arguments["Check"];
			RelationId relationId1 = default(RelationId);
			RelationId relationId2 = default(RelationId);
			if (!check)
			{
				if (this.IsImSender)
				{
					relationId1 = DeviceItemBaseData.Receiver;
					relationId2 = DeviceItemBaseData.Sender;
				}
				else
				{
					relationId1 = DeviceItemBaseData.Sender;
					relationId2 = DeviceItemBaseData.Receiver;
				}
				((IConfigObject)((IConfigObject)ConfigObject).LinkAccess.GetLinkedObject((int)relationId1)).LinkAccess.GetObjectLink((int)relationId2).LinkedObject = null;
				((IConfigObject)ConfigObject).LinkAccess.GetObjectLink((int)relationId1).LinkedObject = null;
				portData.ReturnValue = true;
			}
			else
				portData.ReturnValue = false;
		}

		private bool IsAutoConnectRequired(IInternalAttributeAccess configattributes, IAttributeProperties attributeproperties, AttributeAccessCode accesscode, bool defaultvalue)
		{
			// Auto-connect is reported as required for every port.
			return true;
		}
	}
}
