/*
 * Adjusts a rack's modules when the rack is exchanged for another type. InitAcf hooks the
 * exchange-init event. That handler registers step 4000 for the exchange source or its parent, and
 * step 5000 for the target parent. The source step uses a RackSlotWidthCalculator to find modules
 * that would span more than one target slot without room, and moves them to the device's parking
 * lot. The target step renumbers the modules unless the new rack has an active backplane, then has
 * every module recompute its device item width.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    [AcfAttribute("AcfRackSlotWidthCalculator", 16, 0, 0, 0)]
    internal class AcfRackSlotWidthCalculator : AcfSingletonBase
    {
        internal AcfRackSlotWidthCalculator(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Subscribes to exchange init; PrepareRemove must later run with the same manager so the
        /// handler is detached again.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            mgr.BaseActions.ExchangeInit +=
                new ActionInitEventHandler(OnExchangeInit);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // Removing a new delegate instance works because delegates compare equal when they
            // share target object and method.
            mgr.BaseActions.ExchangeInit -=
                new ActionInitEventHandler(OnExchangeInit);
        }

        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            // The direct cast throws InvalidCastException if the event carries data that is not
            // exchange data.
            IExchangeActionData data = (IExchangeActionData)e.ActionData;
            if (!e.ActionManager.IsCheckOnly)
            {
                ActionObjectRoles roles = data.GetRoles(data.CurrentObject);
                // Roles are bit flags, so one object can hold several and trigger both
                // registrations.
                if ((roles & ActionObjectRoles.SourceObject) == ActionObjectRoles.SourceObject ||
                    (roles & ActionObjectRoles.SourceParent) == ActionObjectRoles.SourceParent)
                {
                    e.ActionManager.RegisterForStep(
                        4000, OnExchangePreExchange);
                }

                if ((roles & ActionObjectRoles.TargetParent) == ActionObjectRoles.TargetParent)
                {
                    e.ActionManager.RegisterForStep(
                        5000, OnExchangeExchange);
                }
            }
        }

        private void OnExchangePreExchange(int stepNo, IActionData actionData)
        {
            IConfigBase sourceObject = actionData.CurrentObject;
            IExchangeActionData exchangeActionData = actionData as IExchangeActionData;
            if ((exchangeActionData != null && (exchangeActionData.GetRoles(sourceObject) &
                 ActionObjectRoles.SourceObject) == ActionObjectRoles.SourceObject) ||
                (exchangeActionData != null && (exchangeActionData.GetRoles(sourceObject) & ActionObjectRoles.SourceParent) ==
                 ActionObjectRoles.SourceParent))
            {
                IActionDataExchangeItem sourceItem =
                    exchangeActionData.GetFirstItem(sourceObject, ActionObjectRoles.SourceObject) as
                        IActionDataExchangeItem;
                IActionDataExchangeItem targetItem =
                    exchangeActionData.GetFirstItem(sourceObject, ActionObjectRoles.SourceParent) as
                        IActionDataExchangeItem;
                // The item found under SourceObject wins, and the SourceParent lookup is only the
                // fallback; with neither there is no type to compare against.
                IActionDataExchangeItem selectedItem = sourceItem ?? targetItem;
                if (selectedItem == null)
                {
                    return;
                }

                IRackRole sourceRackRole = new RackRole(sourceObject);
                // The target role is built from the exchange item's object type rather than from a
                // configured object.
                IRackRole targetRackRole = new RackRole(selectedItem.ConfigObjectType);

                IEnumerable<IConfigBase> unSupportedModules =
                    GetRackSlotWidthCalculator(sourceObject).GetUnSupportedModules(sourceRackRole, targetRackRole);
                // Unsupported modules go to the device found from the source rack.
                IConfigBase parkingLot = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetDevice(sourceObject);
                foreach (IConfigBase module in unSupportedModules)
                {
                    GeneralUtilities.MoveToParkingLot(module, parkingLot, false);
                }
            }
        }

        private void OnExchangeExchange(int stepNo, IActionData data)
        {
            IConfigBase targetObject = data.CurrentObject;
            IRackRole targetRackRole = new RackRole(targetObject);
            IRackSlotWidthCalculator calculator = GetRackSlotWidthCalculator(targetObject);
            // With an active backplane the existing position numbers are kept; otherwise positions
            // are compacted by device item width, see GetModulesWithUpdatedPositions.
            if (!targetRackRole.IsActiveBackPlane)
            {
                IDictionary<int, IConfigBase> modulesWithUpdatedPositions =
                    calculator.GetModulesWithUpdatedPositions();
                foreach (KeyValuePair<int, IConfigBase> modulePositionPair in modulesWithUpdatedPositions)
                {
                    modulePositionPair.Value.AttributeAccess.SetAnyAttribute("PositionNumber",
                        modulePositionPair.Key);
                }
            }

            // Runs for either rack kind and after any renumbering, so the widths are set at the
            // final positions.
            calculator.SetChildsDeviceItemWidth(targetObject);
        }

        private IRackSlotWidthCalculator GetRackSlotWidthCalculator(IConfigBase rack)
        {
            // A new calculator is built per call and bound to the given rack, so nothing carries
            // over between calls.
            return new RackSlotWidthCalculator(new RoleCreatorFactory(), new RackNavigator(rack));
        }
    }
}
