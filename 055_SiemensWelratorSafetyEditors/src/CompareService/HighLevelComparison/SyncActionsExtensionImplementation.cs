/*
 * Answers the synchronization-action query for browsable objects by converting both sides into
 * failsafe objects and handing the decision to the registered behavior.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Compare.DOLExternal.HighLevelCompare;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Editors.CompareService.HighLevelComparison
{
    internal class SyncActionsExtensionImplementation : AbstractDlc, ISyncActionsExtensionPoint
    {
        private SyncActionsExtensionImplementation()
        {
        }

        protected override void OnPostAttach()
        {
            // This registration, done after attach, must come before any EnableSyncActionsFor
            // call, because that method resolves the behavior.
            this.Register<Editors.CompareService.HighLevelComparison.ISyncActionsBehavior>(Dlcs.SyncActionsBehaviorDlc);
        }

        public ClientSyncActionState EnableSyncActionsFor(IBrowsable left, IBrowsable right, SyncAction action)
        {
            // A side that cannot be converted yields the default value. The behavior then finds a
            // missing object and leaves the action enabled.
            var leftSafetyObject = ((IFailsafeBrowsableFactory)this.FailsafeObjectFactory).TryCreate<IFObject>(left).ValueOrDefault();
            var rightSafetyObject = ((IFailsafeBrowsableFactory)this.FailsafeObjectFactory).TryCreate<IFObject>(right).ValueOrDefault();

            return this.Resolve<ISyncActionsBehavior>().EnableSyncActionsFor(leftSafetyObject, rightSafetyObject, action);
        }
    }
}
