/*
 * Reacts to IM rack changes, and validates and carries out IM port connections between ET200SP
 * racks. ImRackService watches written attributes. When PositionNumber changes on an object that
 * is not online, it calls the "ImModuleModifyConnection" method on the first IM receive element it
 * finds under the config object. The two rule classes judge a source and partner port pair: one
 * asks the source's IM module about the partner's rack, the other rejects pairs of the same
 * direction. AcfImConnectionET200SP registers its own connect and disconnect handlers, which
 * recompute slot numbers and rack positions along the chain after the generic connect or
 * disconnect.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM {
	internal class ImRackService : ConfigServiceBase<ImRackService> {
		public override void OnAttributeChangedForWrite(ObjectId objectId, ICoreObject coreObject, string tag, IChangedAttributes changedAttributes) {
			// Changes written to online objects never trigger a reconnection.
			if (IsOnlineObject(coreObject)) {
				return;
			}
			// Only PositionNumber entries matter, and each such entry in the changed set runs the
			// search below once.
			for (var i = 0; i < changedAttributes.Count; i++) {
				if (changedAttributes[i].Name != "PositionNumber") {
					continue;
				}


				var allElements = NavigationUtilities.GetElements(ET200AlHelper.GetConfigObject(coreObject));
				foreach (IConfigBase basicsChild in allElements) {
					var subtype = Subtype.Get(basicsChild);
					if (subtype.IMReceive) {
						var method = basicsChild.HwcnBasicsFacade.CreateMethodData();
						method.Name = "ImModuleModifyConnection";
						basicsChild.BaseActions.CallMethod(method);
						// Only the first element with the IM receive subtype gets the method call.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when the object's type derives from the OnlineObjectData meta type. A
		/// null object counts as not online, and so does a context where that type lookup returns
		/// null.
		/// </summary>
		internal bool IsOnlineObject(ICoreObject coreObject) {
			if (coreObject == null) {
				return false;
			}

			var onlineType = coreObject.Context.Meta.GetObjectType("Siemens.Automation.DomainModel.OnlineObjectData");
			return onlineType != null && coreObject.GetObjectType().IsTypeOf(onlineType.FullName);
		}
	}

	/// <summary>
	/// Rule validating if a given port can be connected to another given port.
	/// </summary>
	internal class ConnectionPossibilityForRackLevelRule : IRule {
		private readonly IConfigBase m_PartnerPort;
		private readonly IConfigBase m_SourcePort;
		string IRule.ErrorMessageId => m_MessageFeedbackId;
		private string m_MessageFeedbackId = "FeedbackMsgOpnsImConnectionNotAllowedRack";


		internal ConnectionPossibilityForRackLevelRule(IConfigBase sourcePort, IConfigBase partnerPort) {
			m_SourcePort = sourcePort;
			m_PartnerPort = partnerPort;
		}

		/// <summary>
		/// Fails when either port is missing. Otherwise it goes from the source port's IM port ACF
		/// to its owner's IM module ACF, and lets that module judge the partner port's IM port ACF.
		/// </summary>
		bool IRule.Validate() {
			if (m_SourcePort == null || m_PartnerPort == null) {
				return false;
			}

			var srcModule = (IAcfImModule)((IAcfImPort)m_SourcePort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort))).ImPortOwner.AcfManager
				.GetSingleAcfByInterface(typeof(IAcfImModule));
			var partnerPort = (IAcfImPort)m_PartnerPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));
			return srcModule.IsValidRackToConnect(partnerPort);
		}
	}
	/// <summary>
	/// Rule validating if a given port can be connected to another given port.
	/// </summary>
	internal class ConnectionPossibilityForSamePortTypeRule : IRule {
		private readonly IConfigBase m_PartnerPort;
		private readonly IConfigBase m_SourcePort;
		string IRule.ErrorMessageId => m_MessageFeedbackId;

		private string m_MessageFeedbackId = "FeedbackMsgOpnsImConnectionNotValidPort";

		internal ConnectionPossibilityForSamePortTypeRule(IConfigBase sourcePort, IConfigBase partnerPort) {
			m_PartnerPort = partnerPort;
			m_SourcePort = sourcePort;
		}

		/// <summary>
		/// Looks up the IM port ACF of both ports and rejects the pair if either one has none.
		/// </summary>
		bool IRule.Validate() {
			var partnerPort = (IAcfImPort)m_PartnerPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));
			var currentPort = (IAcfImPort)m_SourcePort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));

			if (currentPort == null || partnerPort == null) {
				return false;
			}

			// Only same-direction pairs fail. Sender to receiver passes, while sender to sender
			// and receiver to receiver fail. A port that is neither sender nor receiver passes
			// against any partner.
			if (partnerPort.IsImSender && currentPort.IsImSender || partnerPort.IsImReceiver && currentPort.IsImReceiver) {
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// IM port ACF for ET200SP that adds the IsImAutoConnect attribute and routes ImConnectToPort
	/// and ImDisconnectPort to the handlers below.
	/// </summary>
	[AcfAttribute("AcfImConnectionET200SP", 12, 0, 0, 0)]
	public class AcfImConnectionET200SP : AcfImPort {
		public AcfImConnectionET200SP(IAcfInfo acfInfo) : base(acfInfo) { }

		public override void InitAcf(IAcfManager mgr) {
			if (mgr == null) {
				return;
			}

			base.InitAcf(mgr);
			var attributeAccess = mgr.ConfigObject.AttributeAccess;
			attributeAccess.AddAnyAttribute<bool>("IsImAutoConnect", null, false, true, false);
			var baseActions = mgr.ConfigObject.BaseActions;
			if (baseActions != null) {
				// Existing registrations under these names are removed first, so these handlers
				// take their place.
				baseActions.UnregisterMethod("ImDisconnectPort");
				baseActions.UnregisterMethod("ImConnectToPort");
				baseActions.RegisterMethod("ImDisconnectPort", DisconnectPort);
				baseActions.RegisterMethod("ImConnectToPort", ConnectPort);
			}
		}

		/// <summary>
		/// Both follow-up steps read PartnerImPort and return early when it is null, so they run
		/// after the generic connect.
		/// </summary>
		private void ConnectPort(IMethodData portData) {
			GenericMethodConnectToPort(portData);
			AssignSlotNumbersAfterImConnect(portData);
			ReassignRackChainPositionNumber(portData);
		}

		private void AssignSlotNumbersAfterImConnect(IMethodData portData) {
			if (PartnerImPort == null) {
				return;
			}

			// Whichever of this port and its partner has the IM send subtype counts as the sender.
			// The container of that port is the sender module, and the module's container is the
			// station being attached.
			var connectedImSender = Subtype.Get(portData.ConfigObject).IMSend ? portData.ConfigObject : PartnerImPort.ConfigObject;
			var sender = connectedImSender.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
			var newStation = sender.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
			var numberOfRacks = 0;
			IConfigBase mainRevevier = null;
			// The rack count comes from the attached station if it is the main rack. Otherwise it
			// comes from the container of the last module in the sender's chain, and if that is
			// not a main rack either, nothing is renumbered.
			if (ET200spHelper.IsMainRack(newStation)) {
				numberOfRacks = ET200spHelper.GetNumberOfRacks(newStation);
				mainRevevier = newStation;
			} else {
				var chainReceiver = ET200spHelper.GetImModuleChain(sender, true)
					.LastOrDefault().AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
				if (!ET200spHelper.IsMainRack(chainReceiver)) {
					return;
				}

				mainRevevier = chainReceiver;
				numberOfRacks = ET200spHelper.GetNumberOfRacks(chainReceiver);
			}

			// Capacity depends on the total rack count. The main rack's server module slot, if
			// mapped, is handed to the new station's assignment.
			var slotCapacity = ET200spHelper.CalculateMaximumSlots(numberOfRacks);
			var mappedSlot = ET200spHelper.GetMappedServerModuleSlotNumber(ET200spHelper.GetServerModuleFromRack(mainRevevier));
			ET200spHelper.AssignSlotNumberForRack(newStation, null, mappedSlot, slotCapacity);
			var chainLastModule = ET200spHelper.GetImModule(mainRevevier);

			// Chain numbering starts at the main rack's maximum available position when no slot is
			// mapped, and at the mapped slot otherwise. The start value is taken off the capacity:
			// a capacity of 64 with a start of 10 leaves 54.
			if (string.IsNullOrEmpty(mappedSlot)) {
				var startingSlotNumber = ET200spHelper.GetMaximumAvailablePositionNumber(mainRevevier);
				slotCapacity -= System.Convert.ToInt32(startingSlotNumber, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
				ET200spHelper.AssignSlotNumbersForRackChain(chainLastModule, startingSlotNumber, slotCapacity);
			} else {
				slotCapacity -= System.Convert.ToInt32(mappedSlot, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
				ET200spHelper.AssignSlotNumbersForRackChain(chainLastModule, mappedSlot, slotCapacity);
			}
		}

		private void DisconnectPort(IMethodData portData) {
			// A true Check argument marks a check-only call, so sender and receiver stay null and
			// no renumbering follows.
			var check = (bool)portData.Arguments["Check"];
			IConfigBase imSender = null;
			IConfigBase imReceiver = null;

			// Sender and receiver are picked by subtype before the generic disconnect runs, so
			// renumbering uses the pair as it was connected.
			if (!check && PartnerImPort != null) {
				imSender = Subtype.Get(portData.ConfigObject).IMSend ? portData.ConfigObject : PartnerImPort.ConfigObject;
				imReceiver = Subtype.Get(portData.ConfigObject).IMReceive ? portData.ConfigObject : PartnerImPort.ConfigObject;
			}

			GenericMethodDisconnectPort(portData);
			AssignSlotNumbersAfterDisconnect(check, imSender, imReceiver);
		}

		private void AssignSlotNumbersAfterDisconnect(bool checkOnly, IConfigBase imSenderPort, IConfigBase imReceiverPort) {
			if (checkOnly || imSenderPort == null) {
				return;
			}
			// The main rack is the container of the last module in the sender's chain. Only if it
			// is a main rack are its slots reassigned, and the receiver's chain passed to
			// AssignInvalidForAllRack.
			var mainRack = ET200spHelper.GetImModuleChain(imSenderPort.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container), true)
				.LastOrDefault().AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
			if (!ET200spHelper.IsMainRack(mainRack)) {
				return;
			}

			ET200spHelper.AssignSlotsOnDeleteOrDisconnect(mainRack);
			ET200spHelper.AssignInvalidForAllRack(
				ET200spHelper.GetImModuleChain(imReceiverPort.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container), false));
		}

		/// <summary>
		/// Renumbers rack positions after a connect, but only when the receiver's chain with flag
		/// true ends in a main rack.
		/// </summary>
		private void ReassignRackChainPositionNumber(IMethodData portData) {
			if (PartnerImPort == null) {
				return;
			}

			var newConnectReceiver = Subtype.Get(portData.ConfigObject).IMReceive ? portData.ConfigObject : PartnerImPort.ConfigObject;
			var receiver = newConnectReceiver.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
			var receiverChain = ET200spHelper.GetImModuleChain(receiver, true);
			if (!ET200spHelper.IsMainRack(receiverChain.LastOrDefault()
					.AcfManager
					.LinkAccess
					.GetLinkedObject((int)DeviceItemData.Container))) {
				return;
			}

			// The base is that chain's length minus one, and each module in the chain with flag
			// false gets base plus its index. A true chain of 3 and a false chain of 2 gives
			// positions 2 and 3.
			var numberImModules = receiverChain.Count - 1;
			var senderChain = ET200spHelper.GetImModuleChain(receiver, false);
			// An empty chain leaves nothing to renumber.
			if (senderChain.Count < 1) {
				return;
			}
			for (var i = 0; i < senderChain.Count; i++) {
				// Positions rise by one from the base, so with a base of 1 they go 1, 2, 3, 4.
				ET200spHelper.ReassignRackPositionNumber(senderChain[i], numberImModules + i);
			}
		}
	}
}
