/*
 * Tests for the language-common jobs. Most of them run a host job through Host.Run and compare its
 * text output, where each argument is one step and each output line starts with that step. The
 * lang-dlcs job lists the attached DLCs, lang-notify builds objects, subscriptions and changes and
 * reports what each subscription hears, and lang-command routes commands to their targets. The
 * lifetime test subscribes directly on a factory from Dlc.Load, yet it hears an object that a
 * later Host.Run creates, so that test needs the two to share one notification service.
 */
using System;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Start;
using Start.Entries;
using Xunit;

namespace Tests
{
    public class LangCommonTests
    {
        /// <summary>
        /// Joins with Environment.NewLine, the separator between the jobs' output lines, so
        /// Assert.Equal checks both content and order: Lines("x", "y") is "x", a newline, then "y".
        /// </summary>
        static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        [Fact]
        public void DlcsJobShowsTheDlcsAttachedToTheProjectAndRefusedAfterUnloading()
        {
            // The listing is compared whole, so a new DLC, a changed order or another unload
            // policy fails it.
            Assert.Equal(Lines(
                "CommandSelectComboBoxFilters: working context none, unload Allow, serves commands (CommandSelectComboBoxFilters)",
                "FilteredPlcTextsDomainLogicDlc: working context the project's, unload Forbidden, serves 0 texts",
                "MetaNotificationBrokerFactory: working context the project's, unload Allow, serves MetaNotificationBroker",
                "NotificationServiceFactory: working context the project's, unload Allow, serves CoreObjectLifetimeNotificationService (one for the same types in another order)"),
                Host.Run("lang-dlcs"));

            // The unload argument detaches the DLCs; afterwards a use of a service gives the
            // InvalidOperationException text that the next assertion expects.
            string unloaded = Host.Run("lang-dlcs", "unload");

            Assert.Contains("MetaNotificationBrokerFactory unloaded, serves InvalidOperationException: Service is to be detached. Any use is prohibited.", unloaded);
            // A later load creates and attaches the DLC anew.
            Assert.Contains("MetaNotificationBrokerFactory: working context the project's, unload Allow, serves MetaNotificationBroker", Host.Run("lang-dlcs"));
        }

        [Fact]
        public void NotifyJobDeliversTheChangesOfTheContextToTheSubscriptionsThatAskForThem()
        {
            // The steps run in order: lifetime and meta create subscriptions numbered #1 and #2,
            // name=Type creates an object, Type<owner.Link creates one already linked into the
            // owner's link, path=value writes an attribute, and -name deletes.
            string result = Host.Run("lang-notify", "lifetime:CompileUnitData",
                "meta:CodeBlockData:created:deleted:attributes=IGenericInterfaceData:links=CodeBlockData.Children",
                "b=CodeBlockData", "n=CompileUnitData<b.CodeBlockData.Children", "b.IGenericInterfaceData.InstanceType=FB_Motor",
                "b.ICodeBlockData.SubLanguage=1", "-n", "-b");

            // Only #1 hears n, a CompileUnitData, while #2 hears b. Writing SubLanguage reaches
            // nobody because #2 asks only for IGenericInterfaceData attributes. Deleting n first
            // gives #2 its link removal on b, then #1 the deletion.
            Assert.Equal(Lines(
                "lifetime:CompileUnitData: no notification",
                "meta:CodeBlockData:created:deleted:attributes=IGenericInterfaceData:links=CodeBlockData.Children: no notification",
                "b=CodeBlockData: #2 b created",
                "n=CompileUnitData<b.CodeBlockData.Children: #1 n created; #2 b link +CodeBlockData.Children n",
                "b.IGenericInterfaceData.InstanceType=FB_Motor: #2 b attribute InstanceType",
                "b.ICodeBlockData.SubLanguage=1: no notification",
                "-n: #2 b link -CodeBlockData.Children n; #1 n deleted",
                "-b: #2 b deleted"), result);
        }

        [Fact]
        public void DeletionsPassOnlyTheFiltersObjectsAndTheChildrenLinkedWhenTheyAreDeleted()
        {
            // The ids=a filter passes a alone, so deleting c, an object of the same type, gives no
            // line.
            Assert.EndsWith(Lines("-c: no notification", "-a: #1 a deleted"),
                Host.Run("lang-notify", "a=CompileUnitData", "c=CompileUnitData", "meta:CompileUnitData:deleted:ids=a", "-c", "-a"));

            // n2 was never linked into b's children, so nothing is heard; n1 is. n3 is linked only
            // after the subscription exists and still passes on deletion, so the link is checked
            // when the object is deleted. Its creation is silent because the filter asks only for
            // deletions.
            Assert.EndsWith(Lines("-n2: no notification", "-n1: #1 n1 deleted", "n3=CompileUnitData<b.CodeBlockData.Children: no notification", "-n3: #1 n3 deleted"),
                Host.Run("lang-notify", "b=CodeBlockData", "n1=CompileUnitData<b.CodeBlockData.Children", "n2=CompileUnitData",
                    "meta:CompileUnitData:deleted:related=b.CodeBlockData.Children", "-n2", "-n1", "n3=CompileUnitData<b.CodeBlockData.Children", "-n3"));
        }

        [Fact]
        public void CreationsPassOnlyTheFiltersObjects()
        {
            // The creation filter names a, so the new object c is left out even though its type
            // matches.
            Assert.EndsWith("c=CompileUnitData: no notification",
                Host.Run("lang-notify", "a=CompileUnitData", "meta:CompileUnitData:created:ids=a", "c=CompileUnitData"));
        }

        [Fact]
        public void HeldWriteNotificationsComeMergedPerObjectWhenReleased()
        {
            // While CodeBlockData is held, b's creation and its attribute write give no line at
            // once and come together as one merged line for b after the last step.
            Assert.EndsWith(Lines("b.IGenericInterfaceData.InstanceType=X: no notification", "held until the end: #1 b created, attribute InstanceType"),
                Host.Run("lang-notify", "meta:CodeBlockData:created:attributes=*", "hold:CodeBlockData", "b=CodeBlockData", "b.IGenericInterfaceData.InstanceType=X"));
            // Only a node of exactly those types is held.
            Assert.Contains("b=CodeBlockData: #1 b created",
                Host.Run("lang-notify", "meta:CodeBlockData:created", "hold:CodeBlockData,CompileUnitData", "b=CodeBlockData"));
        }

        [Fact]
        public void LifetimeSubscriptionRefusesASecondSubscribeAndHearsNothingAfterUnsubscribe()
        {
            // Created directly rather than through Host.Run, so that the subscription's own
            // Subscribe and Unsubscribe calls can be checked.
            var factory = (INotificationServiceFactory)Dlc.Load(DlcIds.NotificationServiceFactory);
            var subscription = factory.GetCoreObjectLifetimeNotificationService(new[] { CodeBlockData.TypeId }).CreateSubscription(NotificationType.Writes).NotifyCreation();
            int heard = 0;
            subscription.Subscribe(_ => heard++);

            // A subscription takes one callback; a second Subscribe throws and leaves the first in
            // place.
            Assert.Throws<InvalidOperationException>(() => subscription.Subscribe(_ => { }));
            Host.Run("lang-notify", "b=CodeBlockData");
            subscription.Unsubscribe();
            Host.Run("lang-notify", "b=CodeBlockData");

            // Only the first creation counts, because the second comes after Unsubscribe.
            Assert.Equal(1, heard);
        }

        [Fact]
        public void CommandJobExecutesOnlyTheComboBoxFilterCommandsTheTargetClaims()
        {
            // Both commands update the UI of one target, but only the combo box filter command has
            // a target that executes it.
            Assert.Equal(Lines(
                "IECPL.BlockLogic.SelectComboBoxFilters: UI updated by 1 target(s), disabled; CommandSelectComboBoxFilters executed it: Ok, undo None",
                "Common.Interfaces.ComboBoxSelectionTexts: UI updated by 1 target(s), disabled; no target responsible"),
                Host.Run("lang-command", "IECPL.BlockLogic.SelectComboBoxFilters", "Common.Interfaces.ComboBoxSelectionTexts"));
            // A command whose id a part declares as a target's class name goes to that target alone: 002's security wizard
            // target reads the object the command acts on, and lang-command's commands carry none.
            Assert.Throws<NullReferenceException>(() => Host.Run("lang-command", "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.CommandTarget.OmsSecurityWizardCommandTarget"));
        }
    }
}
