/*
 * Business logic for an ET200SP IM module. It decides whether the module may be moved or copied,
 * remembers the rack it is leaving, and on disconnect detaches its IM ports and renumbers slots.
 * CanMoveOrCopy stores the current rack in m_SourceRack. DisconnectImModule later reads that rack
 * to decide whether slot and rack position numbers must be reassigned. The position rules tie the
 * rack number to the subtype: rack 0 needs a sending IM, and any other rack needs a receiving one.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.CsiInterop;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Hwcn;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM;

    /// <summary>Business Logic for IM-module ET200SP</summary>
    [Acf("AcfImModuleET200SP", 12, 0, 0, 0)]
    public class AcfImModuleET200SP : AcfImModule
    {
        /// <summary>
        /// Rack the module sat in when a move or copy was last approved; CanMoveOrCopy sets it and
        /// DisconnectImModule reads and resets it.
        /// </summary>
        private IConfigBase m_SourceRack;

        public override ImTypeGroupId ImTypeGroupIdProperty
        {
            get
            {
                // The attribute is read as Int64 and cast straight to the enum, so a stored value
                // with no matching member still comes back as that raw number.
                return (ImTypeGroupId)ConfigObject.AttributeAccess.GetAnyAttribute<Int64>("ImTypeGroupId");
            }
        }


        #region AcfCtor
        protected AcfImModuleET200SP(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }
        

        #endregion AcfCtor
        #region ACF init
        /// <summary>
        /// This method is called once after the constructor and serves to initialize the associated ACF
        /// object as soon as it is possible - business control functions might require
        /// other ACF objects to be present ...
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            // Without a manager the base initialization is skipped entirely.
            if (mgr == null)
            {
                return;
            }
            base.InitAcf(mgr);
        }

        #endregion ACF init
        #region Insert
        protected override void PasteIntoRack(IConfigBase targetRack)
        {
            // Only a negative rack number triggers the disconnect; for 0 or above this override
            // does nothing.
            if (GetRackNumber(targetRack) < 0)
            {
                DisconnectImModule();
            }
        }

        #endregion Insert

        #region Cut/Move
        protected override bool CanMoveOrCopy(IPasteActionData PasteData)
        {
            bool returnValue = true;

            if (PasteData == null)
            {
                return false;
            }
            IActionDataPasteItem xPasteItem = PasteData.FirstItem as IActionDataPasteItem;
            IConfigBase xTargetObject = PasteData.CurrentObject;

            // The first item for the current object tells where the module came from. If that item
            // targets the object, "OldRack" is preferred with "Container" as fallback; otherwise
            // only "Container" is used.
            IActionDataItem xActionDataPasteItem = PasteData.GetFirstItem(xTargetObject, PasteData.GetRoles(xTargetObject));
            IConfigBase originalRack = null;
            if (xActionDataPasteItem != null)
            {
                if (xActionDataPasteItem.Target == xTargetObject)
                {
                    originalRack = xActionDataPasteItem.CustomArguments["OldRack"] as IConfigBase;
                    if (originalRack == null)
                    {
                        originalRack = xActionDataPasteItem.CustomArguments["Container"] as IConfigBase;
                    }
                }
                else
                {
                    originalRack = xActionDataPasteItem.CustomArguments["Container"] as IConfigBase;
                }
            }

            // Walks the linked paste items and checks only those whose source is this module. The
            // check also needs an original rack, so without one every item passes.
            while (xPasteItem != null)
            {
                if (xPasteItem.Source != null && xPasteItem.Source.ConfigObject == this.ConfigObject && originalRack != null)
                {
                    object positionNumberObj = xPasteItem.CustomArguments["PositionNumber"];
                    if (positionNumberObj != null)
                    {
                        Int32 positionNumber = (Int32)positionNumberObj;
                    }

                    IConfigBase originalContainer = ImHelper.GetContainerFromActionDataPasteItem(PasteData.FirstItem, this.ConfigObject);

                    // Any rule violation rejects the whole operation before m_SourceRack is
                    // updated.
                    if (CheckPositionRules(originalContainer) != ImET200SPErrorCodes.None)
                    {
                        return false;
                    }
                 }
                xPasteItem = xPasteItem.Next as IActionDataPasteItem;
            }

            // Remembered so that a later DisconnectImModule can renumber the rack the module
            // leaves.
            m_SourceRack = this.Rack;

            return returnValue;
        }

        #endregion Cut/Move

        #region Delete
        public override void DisconnectImModule()
        {
            base.DisconnectImModule();
            IConfigBase partner = null;
            IConfigBase otherWing = null;
            // The receiving port's partner goes to partner and any other port's partner to
            // otherWing; with several ports of a kind, the last one wins.
            foreach (IConfigBase e in ImPorts)
            {
                IAcfImPort port = e.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;

                if (port.IsImReceiver)
                {
                    partner = port.PartnerImPort;
                }
                else
                {
                    otherWing = port.PartnerImPort;
                }
                port.DisconnectImPort();
            }
            // Connects the partner of the receiving port to the partner of the other port, so the
            // IM chain bridges over this module; otherWing may still be null.
            if (partner != null)
            {
                IAcfImPort partnerimport = partner.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                partnerimport.ConnectToImPort(otherWing, false);
            }

            if (m_SourceRack != null)
            {
                // In ProdDiag or Standby mode no renumbering is done, and the remembered rack is
                // just dropped.
                if ((m_SourceRack.OperationalMode == OperationalModes.ProdDiag) ||
                    (m_SourceRack.OperationalMode == OperationalModes.Standby))
                {
                    m_SourceRack = null;
                    return;
                }
            }

            IConfigBase sourceRack = this.m_SourceRack;
            // Leaving the main rack needs no renumbering, and in that case m_SourceRack is left
            // set.
            if (ET200spHelper.IsMainRack(sourceRack))
            {
                return;
            }

            // The vacated rack takes its server module's slot number before the main rack's slots
            // and rack positions are reassigned.
            string ladSlotNumber = ET200spHelper.GetServerSlotPositionNumber(ET200spHelper.GetServerModuleFromRack(sourceRack));
            ET200spHelper.AssignSlotNumberForRack(sourceRack, null, ladSlotNumber, 0);

            IConfigBase mainRack = ET200spHelper.GetMainRack(sourceRack);
            if (!ET200spHelper.IsMainRack(mainRack))
            {
                return;
            }

            ET200spHelper.AssignSlotsOnDeleteOrDisconnect(mainRack);
            ET200spHelper.ReassignRackPositionNumberInDelete(mainRack);
            m_SourceRack = null;

        }
        #endregion Delete

        #region Verification

        private ImET200SPErrorCodes CheckPositionRules(IConfigBase container)
        {
            // Example: rack 0 with a subtype lacking IMSend gives WrongReceiverRack, rack 3
            // lacking IMReceive gives WrongSenderRack, and a null container passes.
            ImET200SPErrorCodes returnValue = ImET200SPErrorCodes.None;

            if (container == null)
            {
                return returnValue;
            }

            Int32 rackNumber = GetRackNumber(container);
            Subtype imSubtype = Subtype.Get(ConfigObject);

            if (rackNumber == 0)
            {
                if (!imSubtype.IMSend)
                {
                    returnValue = ImET200SPErrorCodes.WrongReceiverRack;
                }
            }
            else
            {
                if (!imSubtype.IMReceive)
                {
                    returnValue = ImET200SPErrorCodes.WrongSenderRack;
                }
            }
            return returnValue;

        }
       
        #endregion Verification

        #region ET200SP Error Codes
        /// <summary>
        /// The values are single bits, though CheckPositionRules returns at most one of them.
        /// </summary>
        [Flags]
        private enum ImET200SPErrorCodes
        {
            None = 0,
            WrongSenderRack = 0x1,
            WrongReceiverRack = 0x2
        }

        #endregion
    }
}
