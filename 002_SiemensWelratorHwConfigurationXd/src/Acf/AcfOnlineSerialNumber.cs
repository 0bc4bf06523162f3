/*
 * Clears the stored online serial number of CPUs that come out of a paste, so a copy does not keep
 * the original's value. CopyInit registers CopyFinalize for the cleanup step; CopyFinalize visits
 * every pasted item. It resets every CPU in an S7400 device or UR rack, or a pasted S7400 CPU
 * itself.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    namespace CPU410_5H
    {
        /// <summary>
        /// Subscribes only to copy actions; PrepareRemove removes that one subscription.
        /// </summary>
        [Acf("AcfOnlineSerialNumber", 15u, 0u, 0u, 0u)]
        internal class AcfOnlineSerialNumber : AcfSingletonBase
        {
            #region Attribute Private Constant Field

            private const string c_OnlineSerialNumber = "OnlineSerialNumber";

            #endregion

            #region Private Fields

            /// <summary>
            /// Stays null until InitAcf runs, which tells PrepareRemove whether a subscription
            /// exists.
            /// </summary>
            private IBaseActions m_BaseActions = null;
            #endregion

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the AcfOnlineSerialNumber class.
            /// </summary>
            /// <param name="acfInfo">Information about this ACF.</param>
            public AcfOnlineSerialNumber(IAcfInfo acfInfo)
                : base(acfInfo)
            {
            }
            #endregion

            #region AcfBase Interface Implementation
            public override void InitAcf(IAcfManager mgr)
            {
                if (mgr == null)
                {
                    throw new ArgumentNullException(nameof(mgr));
                }

                base.InitAcf(mgr);
                m_BaseActions = mgr.BaseActions;
                m_BaseActions.CopyInit += new ActionInitEventHandler(CopyInit);
            }

            private void CopyInit(object sender, ActionInitEventArgs e)
            {
                // Check-only runs and temporary contexts are skipped. Unlike the password handler,
                // this one registers for any copy, not only when the current object is a paste
                // target.
                if (!e.ActionManager.IsCheckOnly && !e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
                {
                    // executed following object creation
                    e.ActionManager.RegisterForStep(StepNumber.Cleanup, new ActionStepCallback(CopyFinalize));
                }
            }

            private void CopyFinalize(int sequenceNumber, IActionData data)
            {
                if (data == null)
                    return;
                IPasteActionData copy = data as IPasteActionData;
                if (copy == null)
                    return;
                // Each non-null item's Target is handed on, so several pasted devices or CPUs are
                // all handled in one step.
                foreach (IActionDataItem item in copy.Items)
                {
                    if (item != null)
                        CpusToReset(item.Target.CoreObject);
                }
            }

            private void CpusToReset(ICoreObject targetItem)
            {
                string subtype = Convert.ToString(Subtype.Get(targetItem));
                // Matches subtypes by exact string; any other subtype, including a CPU on another
                // rack type, is left unchanged.
                if (subtype.Equals("S7400.Device") || subtype.Equals("S7400.Rack.UR"))
                {
                    foreach (IConfigObject cpu in ((IConfigObject)targetItem.GetConfigObject()).GetCpus())
                    {
                        ResetSerialNumber(cpu);
                    }
                }
                else if (subtype.Equals("S7400.CPU"))
                {
                    ResetSerialNumber(targetItem.GetConfigObject());
                }
            }

            private void ResetSerialNumber(IConfigObject cpu)
            {
                AttributeAccessCode code = new AttributeAccessCode();
                string serialNumber = cpu.AttributeAccess.GetAnyAttribute<string>(c_OnlineSerialNumber, code, string.Empty);
                // Writes only when the value was read successfully and is not empty, so an
                // attribute that is absent or already blank causes no write.
                if (code.IsOkay && !string.IsNullOrEmpty(serialNumber))
                {
                    serialNumber = string.Empty;
                    cpu.AttributeAccess.SetAnyAttribute<string>(c_OnlineSerialNumber, serialNumber);
                }
            }

            public override void PrepareRemove(IAcfManager acfManager)
            {
                if (m_BaseActions == null)
                {
                    // required for CXGL.NET-1985
                    return;
                }
                // Removing a newly built delegate works because delegates with the same target and
                // method compare equal.
                m_BaseActions.CopyInit -= new ActionInitEventHandler(CopyInit);
                base.PrepareRemove();
            }
            #endregion
        }
    }
}
