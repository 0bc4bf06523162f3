/*
 * Flags program blocks for a make run when tags, constant tags or organization block event data
 * change. Attach subscribes, on a writable persistence only, to immediate notifications for the
 * three kinds of data and keeps one notification id per subscription. Each handler returns early
 * in two operation contexts. Otherwise it keeps only objects that were created or had a relevant
 * attribute modified, then finds the dependent blocks. For OB events these are the blocks linked
 * as handler; for tags and constants they come from the identifier cross-reference service. Tag
 * and OB event changes call SetMakeBlock(true), while constant changes raise the make level in the
 * block's make data. m_Context is filled while attaching and read by every handler; Detach clears
 * it.
 */
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Infrastructure.DOL.Utilities;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using CoreExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions;
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade;


namespace Siemens.Welrator.Lang.Infrastructure.DOL.AutoLoad
{
    /// <summary>
    /// Monitors the changes of the blocklogic objects (e.g. in SAC like RTT).
    /// </summary>
    sealed internal class MakeBlockMonitor : DlcBase
    {
        #region member fields

        /// <summary>
        /// Set in GetNotificationBroker; the handlers use it to turn changed object ids into
        /// instances.
        /// </summary>
        private ICoreContext m_Context;
        /// <summary>
        /// Each handler passes its own id to GetChangedObjects, so it enumerates only objects from
        /// its own subscription.
        /// </summary>
        private NotificationId m_OBEventNotId;
        private NotificationId m_TagNotId;
        private NotificationId m_ConstNotId;

        /// <summary>
        /// Filled on first use by IdentXRef and reused afterwards.
        /// </summary>
        private IIdentManagerProgramXRef m_IdentXRef;

        #endregion

        /// <summary>
        /// Returns  a services to identify the dependencies between the program and their block interface.
        /// </summary>
        private IIdentManagerProgramXRef IdentXRef =>
            m_IdentXRef ?? (m_IdentXRef = WorkingContext.GetCommonService<IIdentManagerProgramXRef>());

        #region DlcBase members

        /// <summary>
        /// Gets called after the member 'WorkingContext' is valid.
        /// </summary>
        protected override void Attach()
        {
            // Null means no context, no persistence or read-only persistence; then nothing is
            // subscribed and no handler ever runs.
            INotificationService persistenceNotificationService = GetNotificationBroker();
            if (persistenceNotificationService == null)
                return;

            
            // Tags and constants are watched for all change types, so created objects reach their
            // handlers; OB event data is watched for modifications only.
            m_TagNotId = persistenceNotificationService.SubscribeNotification(NotificationType.Immediate,
                ModelChangeTypes.All, EAMTZTagData.TypeId, OnTagChanged);
            m_ConstNotId = persistenceNotificationService.SubscribeNotification(NotificationType.Immediate,
                ModelChangeTypes.All, WelratorConstantTagData.TypeId, OnConstantChanged);

            // One subscription covers every OB event data type in this array.
            TypeId[] allOBEventDataTypes =
            {
                CyclicInterruptEventData.TypeId
                , OrganizationBlockEventData.TypeId
                , ProgramCycleEventData.TypeId
                , StartupEventData.TypeId
                , TimeDelayEventData.TypeId
                , TimeOfDayEventData.TypeId
                , StatusEventData.TypeId
                , UpdateEventData.TypeId
                , ProfileEventData.TypeId
                , SynchronousCycleEventData.TypeId
                , IORedundancyErrorEventData.TypeId
                , CPURedundancyErrorEventData.TypeId
                , DiagnosticErrorEventData.TypeId
                , PullPlugEventData.TypeId
                , RackStationFailureEventData.TypeId
                , TransformationEventData.TypeId
                , StartupEventData.TypeId
                , ProgrammingErrorEventData.TypeId
                , IOAccessErrorEventData.TypeId
            };
            m_OBEventNotId =
                persistenceNotificationService.SubscribeNotification(NotificationType.Immediate,
                    ModelChangeTypes.Modified, allOBEventDataTypes, OnOBEventChanged);
        }

        private INotificationService GetNotificationBroker()
        {
            // Storing the context here is a side effect the handlers rely on.
            m_Context = WorkingContext.GetCommonService<ICoreContext>();

            ICorePersistence coreBroker = m_Context?.Persistence;
            if ((coreBroker == null) || coreBroker.IsReadOnly) //not needed during load
                return null;

            return coreBroker.GetService<INotificationService>();
        }

        protected override void Detach()
        {
            // Only the context is cleared; the stored notification ids are left as they are.
            m_Context = null;
        }

        #endregion

        #region notification handler

        private void OnOBEventChanged( NotificationType nftype, ModelChangeTypes modelchangetypes, IModelChanges modelChanges)
        {
            if(IgnoreNotification())
                return;

            foreach (ObjectId changedId in modelChanges.GetChangedObjects(m_OBEventNotId))
            {
                IObjectChanges objChanges = modelChanges.GetObjectChanges(changedId);
                // A created object always qualifies; an existing one only if LastModified is among
                // its changed attributes, so an object whose only change is its Name is skipped.
                if (!objChanges.IsCreated && !objChanges.GetChangedAttributes().Any(OnOBEventAttributeChanged))
                    continue;

                ICoreObject obEventObj = m_Context.LookupInstance(changedId);

                // Assaumption that the modification of a OB event data cause also a modification of the linked block.
                foreach (ICoreObject block in obEventObj.EnumerateLinkedObjects(ControllerEventData.Handler, false))
                    block.SetMakeBlock(true);
            }
        }

        static private bool OnOBEventAttributeChanged(IAttributeChange change)
        {
            return change.AttributeName == @"LastModified";
        }

        /// <summary>
        /// Attributes of a tag whose change affects the blocks that use it; changes to other
        /// attributes of an existing tag are ignored.
        /// </summary>
        static private readonly string[] s_TagAttributes = new string[]
        {
            @"Name",
            @"DisplayTypeName",
            @"LogicalAddress",
            @"IsFailSafe"
        };

        private void OnTagChanged(NotificationType nftype, ModelChangeTypes modelchangetypes,
            IModelChanges modelChanges)
        {
            if (IgnoreNotification())
                return;

            foreach (ObjectId changedId in modelChanges.GetChangedObjects(m_TagNotId))
            {
                IObjectChanges objChanges = modelChanges.GetObjectChanges(changedId);
                if (!objChanges.IsCreated && !objChanges.GetChangedAttributes().Any(OnTagAttributeChanged))
                    continue;

                ICoreObject tagObj = m_Context.LookupInstance(changedId);
                // Ids that no longer resolve to an instance are skipped.
                if (tagObj == null)
                    continue;

                // Every block that uses the tag is flagged for make.
                foreach (ICoreObject block in IdentXRef.DetermineUsagesOfPlcTag(tagObj))
                    block.SetMakeBlock(true);
            }
        }


        /// <summary>
        /// Compares the changed attribute's name with the tag attribute list; used as the filter in
        /// OnTagChanged.
        /// </summary>
        internal static bool OnTagAttributeChanged(IAttributeChange change)
        {
            return change.AttributeName.EqualsTo(s_TagAttributes);
        }


        /// <summary>
        /// Attributes of a constant tag whose change affects the blocks that use it.
        /// </summary>
        static private readonly string[] s_ConstantAttributes = new string[]
        {
            @"Name",
            @"DataType",
            @"DefaultValue"
        };


        static internal bool OnConstantAttributeChanged(IAttributeChange change)
        {
            return change.AttributeName.EqualsTo(s_ConstantAttributes);
        }


        private void OnConstantChanged(NotificationType nftype, ModelChangeTypes modelchangetypes,
            IModelChanges modelChanges)
        {
            if (IgnoreNotification())
                return;

            foreach (ObjectId changedId in modelChanges.GetChangedObjects(m_ConstNotId))
            {
                IObjectChanges objChanges = modelChanges.GetObjectChanges(changedId);
                if (!objChanges.IsCreated && !objChanges.GetChangedAttributes().Any(OnConstantAttributeChanged))
                    continue;

                ICoreObject constantObj = m_Context.LookupInstance(changedId);
                if (constantObj == null)
                    continue;

                // Users of a constant are not flagged with SetMakeBlock; their make level is
                // raised instead.
                foreach (ICoreObject block in IdentXRef.DetermineUsagesOfPlcTagConstant(constantObj))
                    SetMakeFlagOnConstantChange(block);
            }
        }


        /// <summary>
        /// Raises the make level of a block that uses a changed constant. With no make data the
        /// block is left alone, and a level that already has AddOn is kept as it is. A code block
        /// whose interface state lacks Unavailable gets Editor added. Any other block gets AddOn
        /// added, for example a code block with an unavailable interface or a block that is not a
        /// code block.
        /// </summary>
        static private void SetMakeFlagOnConstantChange(ICoreObject block)
        {
            // if there is no generic attributeset then the make cycle is not needed as the block is not created yet ( no instance in the attribute set frame worthere)
            var makeDataAttribute =
                CoreExtensions.TryGetAttributeSet<Model.Structures.IMakeData>(block);
            if (makeDataAttribute == null)
                return;

            Model.Structures.MakeLevel makeLevel = makeDataAttribute.Level;
            // Once AddOn is set, the level stays unchanged for later constant changes.
            if (makeLevel.Has(Model.Structures.MakeLevel.AddOn))
                return;

            bool modified = false;
            if (block.IsCodeBlockData())
            {
                Model.Structures.InterfaceState itfaceState = makeDataAttribute.InterfaceState;
                modified = !itfaceState.HasAny(Model.Structures.InterfaceState.Unavailable);
            }

            // The flag is ORed in, so levels already set are kept.
            makeLevel |= modified ? Model.Structures.MakeLevel.Editor : Model.Structures.MakeLevel.AddOn;
            makeDataAttribute.Level = makeLevel;
        }


        /// <summary>
        /// True while the global operation context is UfadLoad or CoolingStore; all three handlers
        /// then ignore the notification.
        /// </summary>
        private static bool IgnoreNotification()
        {
            OperationContext currentContext = GlobalContext.CurrentContext;
            return (currentContext == OperationContext.UfadLoad) ||
                   (currentContext == OperationContext.CoolingStore);
        }

        #endregion
    }
}
