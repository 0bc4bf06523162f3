/*
 * Watches offline and online code block data objects for creation, deletion, attribute changes and
 * link changes by handing the base class four type lists and a map from type to notifier service.
 * Attaching loads the core context and then subscribes to all four kinds. Detaching unloads the
 * context and unsubscribes in the same order before the base detach runs, mirroring attach.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.TechTrace.Device.Plc.Common
{
    internal class OrganisationBlockNotifications : CoreNotificationsBase
    {
        private static readonly TypeId s_CodeBlockDataTypeId = CodeBlockData.TypeId;
        private static readonly TypeId s_OnlineCodeBlockDataTypeId = OnlineCodeBlockData.TypeId;

        /// <summary>
        /// Both block data types map to the same notifier service id.
        /// </summary>
        private readonly Dictionary<TypeId, string> m_TypeIdServiceIdMap = new Dictionary<TypeId, string>
        {
            { s_CodeBlockDataTypeId, DlcServiceId.DlcCoreObjectNotifier },
            { s_OnlineCodeBlockDataTypeId, DlcServiceId.DlcCoreObjectNotifier }
        };

        protected override Dictionary<TypeId, string> TypeIdServiceIdMap => m_TypeIdServiceIdMap;

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            CoreContext = WorkingContext.DlcManager.LoadDlc<Automation.ObjectFrame.ICoreContext>(DlcServiceId.CoreContext, false);

            SubscribeObjectCreated();
            SubscribeObjectDeleted();
            SubscribeAttributeChanged();
            SubscribeLinkChanged();
        }

        protected override void OnPreDetach()
        {
            // The context is unloaded only if loading it produced one.
            if (CoreContext != null)
            {
                WorkingContext.DlcManager.Unload((IDlc)CoreContext);
            }

            UnsubscribeObjectCreated();
            UnsubscribeObjectDeleted();
            UnsubscribeAttributeChanged();
            UnsubscribeLinkChanged();
            base.OnPreDetach();
        }

        /// <summary>
        /// Each of the four type lists names the same two block data types; keep them in step when
        /// adding a type.
        /// </summary>
        protected override TypeId[] ObjectCreatedTypes { get; } =
        {
            s_CodeBlockDataTypeId,
            s_OnlineCodeBlockDataTypeId
        };

        protected override TypeId[] ObjectDeletedTypes { get; } =
        {
            s_CodeBlockDataTypeId,
            s_OnlineCodeBlockDataTypeId
        };

        protected override TypeId[] AttributeChangedTypes { get; } =
        {
            s_CodeBlockDataTypeId,
            s_OnlineCodeBlockDataTypeId
        };
        protected override TypeId[] LinkChangedTypes { get; } =
        {
            s_CodeBlockDataTypeId,
            s_OnlineCodeBlockDataTypeId
        };
    }
}
