namespace Siemens.Welrator.Lang.Make.DOL
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Monitors if some library elements are created.
    /// </summary>
    internal sealed class MonitorLibElementCreation : IDisposable
    {
        /// <summary>
        /// The target object, where we observe changes, i.e. the controller target.
        /// </summary>
        private readonly ICoreObject m_Target;

        /// <summary>
        /// Persistence context of the m_Target object.
        /// </summary>
        private readonly ICoreContext m_Context;

        /// <summary>
        /// The notification service.
        /// </summary>
        private INotificationService m_OfEventBroker;

        /// <summary>
        /// The identifier for create notifications.
        /// </summary>
        private readonly NotificationId m_CreateNotId;

        /// <summary>
        /// The ids of created objects.
        /// </summary>
        private readonly List<ObjectId> m_CreatedObjectIds;

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorLibElementCreation"/> class.
        /// </summary>
        /// <param name="plc">A PLC object which should be observed.</param>
        public MonitorLibElementCreation(VELVOTROInfo plc)
        {
            m_Target = plc.ControllerTarget;
            m_Context = m_Target.Context;

            //// now register to the notification service
            m_OfEventBroker = m_Context.Persistence.GetService<INotificationService>();

            // Only code blocks, user types and FB templates are watched; data blocks are not.
            TypeId[] types = 
            { 
                CodeBlockData.TypeId, 
                UserTypeData.TypeId, 
                FunctionBlockTemplateData.TypeId, 
            };

            m_CreateNotId =
                m_OfEventBroker.SubscribeNotification(
                    NotificationType.Propagating, 
                    ModelChangeTypes.Created, 
                    types, 
                    OnLibElementCreated);

            // Created before any notification can be handled only if the broker delivers
            // asynchronously; a synchronous delivery during subscription would find this list
            // still null.
            m_CreatedObjectIds = new List<ObjectId>();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // unsubscribe notification handler
            if (m_OfEventBroker != null)
            {
                // Dispose may be called more than once; the broker is cleared so the subscription
                // is removed only once.
                m_OfEventBroker.UnsubscribeNotification(m_CreateNotId);
            }

            m_OfEventBroker = null;
        }

        /// <summary>
        /// Handles the create notification event.
        /// </summary>
        /// <param name="notificationType">   The notification type, i.e. Propagation.</param>
        /// <param name="modelChangeTypes">   The model change types, i.e. create, modify or delete.</param>
        /// <param name="modelChanges">   The notification args.</param>
        private void OnLibElementCreated(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges");
            }

            // Ids are only collected here and resolved later in Result, since objects may change
            // further before the build finishes.
            m_CreatedObjectIds.AddRange(modelChanges.GetChangedObjects(m_CreateNotId));
        }

        /// <summary>
        /// Gets the result of the monitoring as MakeState.
        /// </summary>
        /// <returns>MakeState indicating if any library element has been created.</returns>
        public MakeState Result()
        {
            foreach (ObjectId objectId in m_CreatedObjectIds)
            {
                ICoreObject createdObj = m_Context.LookupInstance(objectId);

                if (createdObj != null)
                {
                    MakeLevel makeLevel = createdObj.GetMakeLevel();

                    // Only objects that still exist, belong to the observed target and are marked
                    // created or modified are judged; others are ignored.
                    if (makeLevel.HasAny(MakeLevel.Created | MakeLevel.Modified) && (createdObj.GetTarget() == m_Target))
                    {
                        //// There may be elements that are automatically
                        //// created while generating and the user may not have
                        //// noticed this creation. Therefore an issue should not be 
                        //// created here.
                        //// Instead a block should be ignored in this case.

                        if (!makeLevel.HasAny(MakeLevel.Created) && (createdObj.IsLibElement()))
                        {
                            //// only library elements that were not created in this project
                            //// may be automatically created
                            createdObj.SetMakeLevel(MakeLevel.Ignored, false);
                        }
                        else
                        {
                            // Any other created or modified element ends the check at once; later
                            // ids are not examined or marked ignored.
                            return MakeState.Error;
                        }
                    }
                }
            }

            return MakeState.Ok;
        }
    }
}
