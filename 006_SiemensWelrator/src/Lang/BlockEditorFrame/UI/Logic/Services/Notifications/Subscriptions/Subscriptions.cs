/*
 * Concrete subscription types built on the generic Subscription base. Each one fixes the id type,
 * the change-flag type and the payload type, and passes a fixed integer to the base constructor.
 * CompileUnitSubscription overrides AggregateNotifications to merge a batch through
 * CompileUnitNotificationAggregator. IdentSubscription overrides PrepareNotification to swap each
 * payload for a read-only snapshot bound to its own Id. NullSubscription is a do-nothing singleton
 * implementation of ISubscription<TId> that can stand where a subscription is required.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.DomainServices.Interfaces.Transaction;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Interface.CompileUnitInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PLInterface.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions
{

   /// <summary>
   /// Subscription for compile-unit changes, with Int32 ids and ICompileUnitChanges payloads.
   /// </summary>
   internal sealed class CompileUnitSubscription
      : Subscription<Int32, CompileUnitChangeTypes, ICompileUnitChanges>
   {
      #region Construction

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="notificationHandler"></param>
      /// <param name="notificationBehavior"></param>
      public CompileUnitSubscription(Action<ISubscription<Int32>, NotificationType, CompileUnitChangeTypes, ICompileUnitChanges> notificationHandler, NotificationBehavior notificationBehavior)
         : base(notificationHandler, notificationBehavior, 5)
      {
      }

      #endregion

      #region Override members

      /// <summary>
      /// The handler receives at most one merged notification per NotificationType for each batch
      /// passed in here.
      /// </summary>
      protected override IEnumerable<ClosedNotificationData> AggregateNotifications(IEnumerable<ClosedNotificationData> notifications)
      {
         return CompileUnitNotificationAggregator.Aggregate(notifications);
      }

      #endregion
   }
   /// <summary>
   /// Subscription for ident changes, identified by an IIdentManagerCookie.
   /// </summary>
   internal sealed class IdentSubscription
      : Subscription<IIdentManagerCookie, IdentChangeTypes, IIdentChanges>
   {
      #region Construction

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="notificationHandler">Notification handler</param>
      /// <param name="notificationBehavior">Notification behavior</param>
      /// <exception cref="ArgumentNullException">notificationHandler parameter is null</exception>
      public IdentSubscription(Action<ISubscription<IIdentManagerCookie>, NotificationType, IdentChangeTypes, IIdentChanges> notificationHandler, NotificationBehavior notificationBehavior)
         : base(notificationHandler, notificationBehavior, 15)
      {
      }

      #endregion

      #region Overload members

      /// <summary>
      /// Notifications with null Changes pass through unchanged. Otherwise the snapshot reads the
      /// original payload using this subscription's Id, so the original must accept that Id in its
      /// GetChangedIdents and GetMergedIdents calls.
      /// </summary>
      protected override void PrepareNotification(ClosedNotificationData notificationData)
      {
         if (notificationData.Changes != null)
            notificationData.Changes = new ClonedIdentChanges(Id, notificationData); // Clone Changes object to ensure unique notificationId with each notification
      }

      #endregion

      #region Nested type: ClonedIdentChanges

      /// <summary>
      /// Clone of an IdentChanges object
      /// </summary>
      private class ClonedIdentChanges : IIdentChanges
      {
         #region Construction

         /// <summary>
         /// Constructor
         /// </summary>
         /// <param name="notificationId">Notification id</param>
         /// <param name="notificationData">NotificationData</param>
         public ClonedIdentChanges(IIdentManagerCookie notificationId, ClosedNotificationData notificationData)
         {
            // The cookie captured here is the only one that GetChangedIdents and GetMergedIdents
            // will accept later.
            m_NotificationId = notificationId;
            m_ChangeTypes = notificationData.ChangeTypes;
            m_SourceOfEvent = notificationData.Changes.GetSourceOfEvent();
            // Merged idents are fetched from the original only when the IdentMerged flag passes
            // HasAnyFlag. Otherwise an empty read-only list is used, so m_MergedIdents is never
            // null.
            if (m_ChangeTypes.HasAnyFlag(IdentChangeTypes.IdentMerged))
               m_MergedIdents = new List<MergedIdents>(notificationData.Changes.GetMergedIdents(m_NotificationId)).AsReadOnly();
            else
               m_MergedIdents = new List<MergedIdents>(0).AsReadOnly();

            // Each ref id is queried once for its change types and extended change types, and the
            // results are copied into a dictionary so later reads do not touch the original
            // payload. ToDictionary throws if the original reports the same ref id twice.
            m_ChangedIdents = notificationData.Changes.GetChangedIdents(notificationId)
                                                      .Select(refId => new
                                                                          {
                                                                             RefId = refId,
                                                                             ChangeTypes = notificationData.Changes.GetChangeTypes(refId),
                                                                             ExtendedChangeTypes = notificationData.
                                                                                Changes.GetExtendedChangeTypes
                                                                                (refId)
                                                                          })
                                                      .ToDictionary(x => x.RefId, x => Tuple.Create(x.ChangeTypes, x.ExtendedChangeTypes));

            // The copied dictionary is wrapped read-only, and only the wrapper is kept, so the
            // snapshot cannot change after construction.
            m_ChangedIdents = new ReadOnlyDictionary<int, Tuple<IdentChangeTypes, ExtendedIdentChangeTypes>>(m_ChangedIdents);
            m_ExtendedChangeTypes = ExtendedIdentChangeTypes.None;
            // The extended flags of all idents are ORed together, so one ident with X and another
            // with Y give X|Y. With no changed idents the value stays None.
            foreach (ExtendedIdentChangeTypes extendedChangeTypes in m_ChangedIdents.Select(a => a.Value.Item2))
               m_ExtendedChangeTypes |= extendedChangeTypes;
         }

         #endregion

         #region IIdentChanges Members

         /// <summary>
         /// An unknown ref id yields None instead of throwing.
         /// </summary>
         public IdentChangeTypes GetChangeTypes(int refId)
         {
            Tuple<IdentChangeTypes, ExtendedIdentChangeTypes> result;

            return m_ChangedIdents.TryGetValue(refId, out result) ? result.Item1 : IdentChangeTypes.None;
         }

         /// <summary>
         /// An unknown ref id yields None in the same way as GetChangeTypes.
         /// </summary>
         public ExtendedIdentChangeTypes GetExtendedChangeTypes(int refId)
         {
            Tuple<IdentChangeTypes, ExtendedIdentChangeTypes> result;

            return m_ChangedIdents.TryGetValue(refId, out result) ? result.Item2 : ExtendedIdentChangeTypes.None;
         }

         /// <summary>
         /// This is a lazy query over the read-only snapshot that keeps the ref ids whose stored
         /// change types pass HasAnyFlag against the argument. Because the snapshot is fixed,
         /// re-enumerating it gives the same ids.
         /// </summary>
         public IEnumerable<int> GetChangedIdents(IdentChangeTypes changeTypes)
         {
            return m_ChangedIdents.Where(kvp => kvp.Value.Item1.HasAnyFlag(changeTypes)).Select(kvp => kvp.Key);
         }

         /// <summary>
         /// Same filtering as the overload above, applied to the stored extended change types.
         /// </summary>
         public IEnumerable<int> GetChangedIdents(ExtendedIdentChangeTypes extendedChangeTypes)
         {
            return m_ChangedIdents.Where(kvp => kvp.Value.Item2.HasAnyFlag(extendedChangeTypes)).Select(kvp => kvp.Key);
         }

         /// <summary>
         /// Interface-typed operands are compared by reference here, so only the cookie instance
         /// given to the constructor is accepted. Each call returns a new list copy of the keys.
         /// </summary>
         public IEnumerable<int> GetChangedIdents(IIdentManagerCookie notificationId)
         {
            if (notificationId != m_NotificationId)
               throw new ArgumentException("Unknown notificationId specified.", "notificationId");
            return m_ChangedIdents.Keys.ToList();
         }

         /// <summary>
         /// The same cookie check applies, and every call returns the same shared read-only list.
         /// </summary>
         public IEnumerable<MergedIdents> GetMergedIdents(IIdentManagerCookie notificationId)
         {
            if (notificationId != m_NotificationId)
               throw new ArgumentException("Unknown notificationId specified.", "notificationId");
            return m_MergedIdents;
         }

         public IIdentManagerExternal GetSourceOfEvent()
         {
            return m_SourceOfEvent;
         }

         #endregion

         #region Fields

         private readonly IIdentManagerCookie m_NotificationId;
         private readonly IIdentManagerExternal m_SourceOfEvent;
         private readonly IdentChangeTypes m_ChangeTypes;
         private readonly ExtendedIdentChangeTypes m_ExtendedChangeTypes;
         /// <summary>
         /// Maps each ref id to its change types (Item1) and extended change types (Item2). After
         /// construction this field holds the read-only wrapper.
         /// </summary>
         private readonly IDictionary<Int32, Tuple<IdentChangeTypes, ExtendedIdentChangeTypes>> m_ChangedIdents;
         private readonly IList<MergedIdents> m_MergedIdents;

         #endregion
      }

      #endregion
   }
   /// <summary>
   /// No overrides, so notifications are prepared and aggregated by the base class unchanged.
   /// </summary>
   internal sealed class IecplObjectSubscription
      : Subscription<Int32, IecplObjectChangeTypes, IIecplObjectChanges>
   {
      public IecplObjectSubscription(Action<ISubscription<Int32>, NotificationType, IecplObjectChangeTypes, IIecplObjectChanges> notificationHandler, NotificationBehavior notificationBehavior)
         : base(notificationHandler, notificationBehavior, 10)
      {
         //empty
      }
   }

   /// <summary>
   /// Not sealed and without overrides. Its payload maps each ident to its extended change types.
   /// </summary>
   internal class SplIdentNotificationSubscription : Subscription<IIdentManagerCookie, IdentChangeTypes, Dictionary<IIdent, ExtendedIdentChangeTypes>>
   {
      #region Construction

      public SplIdentNotificationSubscription(Action<ISubscription<IIdentManagerCookie>, NotificationType, IdentChangeTypes, Dictionary<IIdent, ExtendedIdentChangeTypes>> notificationHandler, NotificationBehavior notificationBehavior)
         : base(notificationHandler, notificationBehavior, 15)
      {
      }

      #endregion
   }

   /// <summary>
   /// The constructor is private, so Instance is the only object. Each closed TId gets its own
   /// instance, and every member does nothing or returns a fixed value.
   /// </summary>
   internal sealed class NullSubscription<TId> : ISubscription<TId>
   {
      #region Construction

      /// <summary>
      /// Constructor
      /// </summary>
      private NullSubscription()
      {
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets the singleton instance of this class
      /// </summary>
      public static NullSubscription<TId> Instance
      {
         get { return s_Instance; }
      }

      #endregion

      #region Fields

      /// <summary>
      /// Static fields are per generic instantiation, so this initializer runs once for each TId.
      /// </summary>
      private static readonly NullSubscription<TId> s_Instance = new NullSubscription<TId>();

      #endregion

      #region IDisposable Members

      /// <summary>
      /// Does nothing, so disposing the shared instance any number of times has no effect.
      /// </summary>
      void IDisposable.Dispose()
      {
      }

      #endregion

      #region ISubscription<TId> Members

      TId ISubscription<TId>.Id
      {
         // For reference ids such as IIdentManagerCookie this is null, and for Int32 it is 0.
         get { return default(TId); }
      }

      Int32 ISubscription.Priority
      {
         // Always returns the largest possible Int32, the same value on every call.
         get { return Int32.MaxValue; }
      }

      void ISubscription.InvokeDelayedNotifications()
      {
      }

      /// <summary>
      /// Does nothing, so repeated calls are harmless and leave the shared instance usable.
      /// </summary>
      void ISubscription.Unsubscribe()
      {
      }

      #endregion
   }
}
