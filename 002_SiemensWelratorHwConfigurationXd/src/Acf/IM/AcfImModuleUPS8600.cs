/*
 * Keeps the IM link between a UPS8600 module and a battery module wired up automatically. InitAcf
 * hooks exchange and link-created events, and PrepareRemove unhooks them. Those events and
 * PasteFinal all lead into PasteIntoRack, which first drops links that are no longer valid. It
 * then finds the UPS8600 modules in rack 0 and the PSU8600 extension racks of the device, and
 * connects this module's IM port to its counterpart. The ExtRackPositionNumber attribute on the
 * UPS module records the paired rack number, and disconnecting resets it to -1.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
	[AcfAttribute("AcfImModuleUPS8600", 15, 0, 0, 0)]
	public class AcfImModuleUPS8600 : AcfImModule
	{

		public override ImTypeGroupId ImTypeGroupIdProperty
		{
			get
			{
				return ImTypeGroupId.None;
			}
		}

		/// <summary>
		/// A new collection is built on every read from the static child elements that pass
		/// DeviceItemType.IsIm, so it is empty when the module has no IM elements.
		/// </summary>
		public override IConfigObjectCollection ImPorts
		{
			get
			{
				IConfigObjectCollection configObjectCollection = ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
				foreach (IConfigBase object2 in ((IConfigObject)ConfigObject).LinkAccess.GetObjects(LinkNavigator.LinkNavigatorNamespace, "GetElementsStatic"))
				{
					if (DeviceItemType.IsIm((IConfigObject)object2))
						configObjectCollection.Add(object2);
				}
				return configObjectCollection;
			}
		}

		/// <summary>
		/// Gives -1 both when there is no ConfigObject and when the attribute is absent, since -1
		/// is also the default passed to GetAnyAttribute.
		/// </summary>
		private int PositionNumber
		{
			get
			{
				if (null == ConfigObject)
					return -1;
				return ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
			}
		}


		protected AcfImModuleUPS8600(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}

		/// <summary>
		/// A null manager returns before base.InitAcf, so no handlers are attached in that case.
		/// </summary>
		public override void InitAcf(IAcfManager mgr)
		{
			if (null == mgr)
				return;
			base.InitAcf(mgr);
			IBaseActions baseActions = ((IConfigObject)((IConfigObject)mgr).ConfigObject).BaseActions;
			baseActions.ExchangeInit += new ActionInitEventHandler(OnExchangeInit);
			((IConfigObject)baseActions).Events.LinkCreated += new ConfigObjectEventHandler(OnLinkCreated);
		}

		private void OnExchangeInit(object sender, ActionInitEventArgs e)
		{
			// Defers the wiring to exchange step 9000, so it runs as a callback later in the
			// exchange rather than during init.
			e.ActionManager.RegisterForStep(9000, new ActionStepCallback(OnExchangePostCreate));
		}

		private void OnExchangePostCreate(int stepno, IActionData data)
		{
			// Only exchanges that yield a UPS8600 rewire, and temporary paste-special objects are
			// left alone.
			if (!Subtype.IsUPS8600((IConfigObject)data.CurrentObject) || data.CurrentObject.OperationalMode.HasFlag(OperationalModes.TemporaryByPasteSpecial))
				return;
			this.PasteIntoRack(this.Rack);
		}

		private void OnLinkCreated(object sender, ConfigObjectEventArgs e)
		{
			// Links recreated by undo are skipped so that undo does not trigger fresh automatic
			// wiring.
			if (e.CreatedDuringUndo)
				return;
			LinkCreatedEventArgs linkCreatedEventArgs = e as LinkCreatedEventArgs;
			// Only Heads or Container links count, and CanConnect may itself disconnect this
			// module before returning false.
			if (null != linkCreatedEventArgs && (linkCreatedEventArgs.Relation.Id == Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData.Heads || linkCreatedEventArgs.Relation.Id == Siemens.Automation.DomainModel.BaseDeviceItemData.Container) && this.CanConnect((IConfigObject)sender))
				this.PasteIntoRack(this.Rack);
		}

		/// <summary>
		/// A battery qualifies only at position 11 or 21, and a battery anywhere else is
		/// disconnected as a side effect. A UPS8600 always qualifies, and any other subtype is
		/// rejected.
		/// </summary>
		private bool CanConnect(IConfigObject module)
		{
			if (Subtype.IsBattery(module))
			{
				if (PositionNumber == 11 || PositionNumber == 21)
					return true;
				DisconnectImModule();
				return false;
			}
			if (Subtype.IsUPS8600(module))
				return true;
			return false;
		}

		public override void PrepareRemove()
		{
			base.PrepareRemove();
			IBaseActions baseActions = ((IConfigObject)base.AcfManager).BaseActions;
			if (null == baseActions)
				return;
			baseActions.ExchangeInit -= new ActionInitEventHandler(OnExchangeInit);
			((IConfigObject)baseActions).Events.LinkCreated -= new ConfigObjectEventHandler(OnLinkCreated);
		}

		protected override void PasteIntoRack(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase targetRack)
		{
			if (ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
				return;
			// Example: in rack 1 at position 13 or 24 the module is disconnected, but at 11 or 21
			// it keeps its link. A missing rack or a negative rack number also disconnects it.
			if (null == targetRack || this.GetRackNumber(targetRack) < 0)
				this.DisconnectImModule();
			else if (this.GetRackNumber(targetRack) > 0 && ((this.PositionNumber > 11 && this.PositionNumber <= 15) || (this.PositionNumber > 21 && this.PositionNumber <= 25)))
				this.DisconnectImModule();
			// A parked module may have been disconnected above, but it is never reconnected.
			if (GeneralUtilities.IsAtParkingPlace(ConfigObject))
				return;
			IConfigObjectCollection configObjectCollection = this.GetUps8600Modules();
			IConfigObjectCollection extRacks = this.GetExtRacks();
			// Wiring needs at least one UPS8600 in the main rack and at least one extension rack
			// in the device.
			if (configObjectCollection.Count < 1 || null == configObjectCollection || (extRacks.Count < 1 || null == extRacks))
				return;
			IConfigBase imPort = this.GetImPort(ConfigObject);
			if (null == imPort)
				return;
			IAcfImPort singleAcfByInterface = ((IConfigObject)((IConfigObject)imPort).ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
			if (null == singleAcfByInterface)
				return;
			// Modules that are neither a battery nor a UPS8600 get no new connection.
			if (Subtype.IsBattery((IConfigObject)ConfigObject))
				this.ConnectCurrentModuleWithUPS(configObjectCollection, singleAcfByInterface);
			else if (Subtype.IsUPS8600((IConfigObject)ConfigObject))
				this.ConnectCurrentModuleWithBattery(configObjectCollection, singleAcfByInterface);
		}

		private void ConnectCurrentModuleWithBattery(IConfigObjectCollection upsModules, IAcfImPort srcAcfPort)
		{
			int rackNumber = -1;
			int positionNumber = AttributeUtilities.GetPositionNumber(upsModules[0]);
			// Example: the first UPS8600 in rack 0 sits at position 4. If this module is at 4 it
			// pairs with rack 1, and at any other position it pairs with rack 2.
			rackNumber = this.PositionNumber == positionNumber ? 1 : 2;
			IConfigBase rack = this.GetRack(rackNumber);
			if (null == rack)
				return;
			IConfigBase Battery = this.Get1stBattery(rack);
			if (null == Battery)
				return;
			IConfigBase imPort = this.GetImPort(((IConfigObject)Battery).ConfigObject);
			srcAcfPort.ConnectToImPort(imPort, false);
			// The chosen rack number is stored on this UPS module itself.
			this.UpdateRackPositionNumbers(ConfigObject, rackNumber);
		}

		private void ConnectCurrentModuleWithUPS(IConfigObjectCollection upsModules, IAcfImPort srcAcfPort)
		{
			int index = -1;
			// Position 11 maps to the first UPS8600 and position 21 to the second, if one exists.
			// Any other position returns without connecting.
			if (this.PositionNumber == 11)
				index = 0;
			else if (this.PositionNumber == 21 && upsModules.Count > 1)
				index = 1;
			else
				return;
			IConfigBase imPort = this.GetImPort(((IConfigObject)upsModules[index]).ConfigObject);
			srcAcfPort.ConnectToImPort(imPort, false);
			// The rack number index+1 (1 or 2) is written on the UPS module, not on the battery.
			this.UpdateRackPositionNumbers(((IConfigObject)upsModules[index]).ConfigObject, index + 1);
		}

		/// <summary>
		/// Returns the first battery in the rack's module order, or null when the rack holds none.
		/// </summary>
		private IConfigBase Get1stBattery(IConfigBase extRack)
		{
			IConfigBase configBase = null;
			foreach (IConfigBase current in NavigationUtilities.GetModulesOfRack((IConfigObject)extRack))
			{
				if (Subtype.IsBattery((IConfigObject)((IConfigObject)current).ConfigObject))
				{
					configBase = current;
					break;
				}
			}
			return configBase;
		}

		/// <summary>
		/// Returns the first child element whose ACF implements IAcfImPort, or null.
		/// </summary>
		private IConfigBase GetImPort(IConfigBase module)
		{
			foreach (IConfigBase current in ((IConfigObject)module).LinkAccess.GetObjects(LinkNavigator.LinkNavigatorNamespace, "GetElementsStatic"))
			{
				if (((IConfigObject)((IConfigObject)current).ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) is IAcfImPort)
					return current;
			}
			return null;
		}

		private IConfigObjectCollection GetExtRacks()
		{
			IConfigObjectCollection configObjectCollection = ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
			// Extension racks are searched among all elements of the device that owns rack 0, not
			// only within one rack.
			foreach (IConfigBase current in NavigationUtilities.GetElements((IConfigObject)NavigationUtilities.GetDevice((IConfigObject)this.GetMainRack())))
			{
				if (Subtype.IsPSU8600ExtRack((IConfigObject)current))
					configObjectCollection.Add(current);
			}
			return configObjectCollection;
		}

		/// <summary>
		/// Keeps the order of GetModulesOfRack, because index 0 and index 1 are treated as the
		/// first and second UPS by both connect methods.
		/// </summary>
		private IConfigObjectCollection GetUps8600Modules()
		{
			IConfigObjectCollection configObjectCollection = ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
			foreach (IConfigBase current in NavigationUtilities.GetModulesOfRack((IConfigObject)this.GetMainRack()))
			{
				if (Subtype.IsUPS8600((IConfigObject)((IConfigObject)current).ConfigObject))
					configObjectCollection.Add(current);
			}
			return configObjectCollection;
		}

		protected override void PasteFinal(int stepNo, IActionData data)
		{
			if (ConfigObject.HwcnBasicsFacade.IsTemporaryContext || null == data)
				return;
			ActionObjectRoles roles = ((data as IPasteActionData)).GetRoles(ConfigObject);
			// Continues only when at least one of the role bits 1, 2, 8 or 32 is set for this
			// object.
			if (((int)roles & 32 | (int)roles & 8 | (int)roles & 2 | (int)roles & 1) == 0)
				return;
			IConfigBase rack = this.Rack;
			// A contained object is wired into its rack, and otherwise the move handling receives
			// the source rack passed in CustomArguments.
			if ((roles & ActionObjectRoles.Contained) != ActionObjectRoles.None)
				this.PasteIntoRack(rack);
			else
				this.PasteFinalMove(rack, data.CustomArguments[SourceRackForImModule] as IConfigBase);
		}

		private IConfigBase GetMainRack()
		{
			return this.GetRack(0);
		}

		protected override bool CanMoveOrCopy(IPasteActionData PasteData)
		{
			// Moving or copying is allowed unconditionally.
			return true;
		}

		public override void DisconnectImModule()
		{
			foreach (IConfigBase current1 in this.ImPorts)
			{
				IAcfImPort singleAcfByInterface = ((IConfigObject)((IConfigObject)current1).ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
				if (null != singleAcfByInterface)
				{
					if (singleAcfByInterface.IsImSender)
					{
						IConfigBase partnerImPort = singleAcfByInterface.PartnerImPort;
					}
					// Each IM port with an IAcfImPort ACF is disconnected. After every such port,
					// all UPS8600 modules in rack 0 have ExtRackPositionNumber reset to -1.
					singleAcfByInterface.DisconnectImPort();
					foreach (IConfigBase current2 in this.GetUps8600Modules())
					{
						this.UpdateRackPositionNumbers(current2, -1);
					}
				}
			}
		}

		/// <summary>
		/// Null modules and modules marked TemporaryByComment are left unchanged.
		/// </summary>
		private void UpdateRackPositionNumbers(IConfigBase ups8600, int i)
		{
			if (null == ups8600)
				return;
			if ((ups8600.OperationalMode & OperationalModes.TemporaryByComment) == OperationalModes.TemporaryByComment)
				return;
			((IConfigObject)ups8600).AttributeAccess.SetAnyAttribute<int>("ExtRackPositionNumber", i);
		}
	}
}
