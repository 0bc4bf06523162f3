/*
 * Holds one compile unit subscription's settings and callback, and adapts broker change batches
 * for external handlers. CompileUnitSubscription collects creation, deletion and attribute
 * interests through chainable Add methods. Subscribe then sets the callback, initializes the
 * filter and asks the owning service to register with the broker, and Unsubscribe undoes those
 * steps in reverse order. When a handler is given, each batch is wrapped in
 * ExternalCompileUnitChanges, which lazily converts each per-unit change to an
 * ExternalCompileUnitChange and ORs their change types into one cumulated value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal sealed class CompileUnitSubscription : ICompileUnitSubscription, ICompileUnitNotificationSubscriber, ICompileUnitNotificationCallbackTarget, ICompileUnitNotificationDescriptor
    {
        /// <summary>
        /// Set by either Subscribe overload and reset to null by Unsubscribe.
        /// </summary>
        public Action<ICompileUnitChanges> Callback { get; private set; }

        public NotificationType NotificationType { get; }

        public bool NotifyCreation { get; private set; }

        public bool NotifyDeletion { get; private set; }

        /// <summary>
        /// Exposes the live list rather than a copy, so duplicates added through AddAttribute
        /// remain visible here and are passed on to the converter.
        /// </summary>
        public IEnumerable<CompileUnitAttribute> NotifyAttributes { get { return m_AttributeChanges; } }

        public IInstanceFilter Filter { get; }

        /// <summary>
        /// Broker handle written by the service during Subscribe and read back by the service in
        /// Unsubscribe.
        /// </summary>
        public IMetaSubscription MetaSubscription { get; set; }

        public CompileUnitSubscription(
            CompileUnitNotificationService compileUnitNotificationService,
            NotificationType notificationType,
            IInstanceFilter filter)
        {
            m_CompileUnitNotificationService = compileUnitNotificationService;

            NotificationType = notificationType;
            Filter = filter;

            m_AttributeChanges = new List<CompileUnitAttribute>();
        }

        public void Subscribe(Action<ICompileUnitChanges> callback)
        {
            Callback = callback;
            // The filter is initialized before the service registers with the broker, and it is
            // released only after the broker registration has been removed.
            Filter.Init();
            m_CompileUnitNotificationService.Subscribe(this);
        }

        public void Unsubscribe()
        {
            // Reverse of Subscribe: the broker registration goes first, then the filter, then the
            // callback.
            m_CompileUnitNotificationService.Unsubscribe(this);
            Filter.Release();
            Callback = null;
        }

        /// <summary>
        /// Returns this so calls can be chained, as AddDeletion and AddAttribute also do; the flag
        /// only takes effect if it is set before Subscribe.
        /// </summary>
        public ICompileUnitSubscription AddCreation()
        {
            NotifyCreation = true;
            return this;
        }

        public ICompileUnitSubscription AddDeletion()
        {
            NotifyDeletion = true;
            return this;
        }

        public ICompileUnitSubscription AddAttribute(CompileUnitAttribute attribute)
        {
            m_AttributeChanges.Add(attribute);
            return this;
        }

        /// <summary>
        /// For example, Created | Title sets NotifyCreation and adds Title, while Deleted alone
        /// sets NotifyDeletion and adds no attribute. Each call appends to the list, so passing the
        /// same value twice adds its attributes twice.
        /// </summary>
        public ICompileUnitSubscription AddChangeTypes(CompileUnitChangeTypes changesOfInterest)
        {
            if ((changesOfInterest & CompileUnitChangeTypes.Created) != 0)
            {
                AddCreation();
            }
            if ((changesOfInterest & CompileUnitChangeTypes.Deleted) != 0)
            {
                AddDeletion();
            }

            foreach (var attribute in GetCompileUnitAttributes(changesOfInterest))
            {
                AddAttribute(attribute);
            }
            return this;
        }

        private static IEnumerable<CompileUnitAttribute> GetCompileUnitAttributes(CompileUnitChangeTypes changesOfInterest)
        {
            // AnyAttribute and Reordered both map to the single AnyAttribute entry, which is
            // yielded once even when both bits are set. The remaining attribute bits map one to
            // one, and Created or Deleted yield nothing here.
            if (((changesOfInterest & CompileUnitChangeTypes.AnyAttribute) != 0)
                || ((changesOfInterest & CompileUnitChangeTypes.Reordered) != 0))
            {
                yield return CompileUnitAttribute.AnyAttribute;
            }
            if ((changesOfInterest & CompileUnitChangeTypes.AdditionalData) != 0)
            {
                yield return CompileUnitAttribute.AdditionalData;
            }
            if ((changesOfInterest & CompileUnitChangeTypes.Comment) != 0)
            {
                yield return CompileUnitAttribute.Comment;
            }
            if ((changesOfInterest & CompileUnitChangeTypes.Data) != 0)
            {
                yield return CompileUnitAttribute.Data;
            }
            if ((changesOfInterest & CompileUnitChangeTypes.Language) != 0)
            {
                yield return CompileUnitAttribute.Language;
            }
            if ((changesOfInterest & CompileUnitChangeTypes.Title) != 0)
            {
                yield return CompileUnitAttribute.Title;
            }
            if ((changesOfInterest & CompileUnitChangeTypes.ElementComment) != 0)
            {
                yield return CompileUnitAttribute.ElementComment;
            }
        }

        /// <summary>
        /// Unlike the Action overload, this one wraps each batch in ExternalCompileUnitChanges. It
        /// then calls the handler with the batch's notification type, its cumulated change types
        /// and the wrapper.
        /// </summary>
        public void Subscribe(CompileUnitNotificationHandler notificationHandler)
        {
            Callback = compileUnitChanges =>
                       {
                           var externalCompileUnitChanges = new ExternalCompileUnitChanges(compileUnitChanges);
                           notificationHandler(compileUnitChanges.NotificationType,
                                               externalCompileUnitChanges.CumulatedChanges,
                                               externalCompileUnitChanges);
                       };
            // Uses the same order as the other overload: the callback is set and the filter
            // initialized before the broker registration.
            Filter.Init();
            m_CompileUnitNotificationService.Subscribe(this);
        }

        private readonly CompileUnitNotificationService m_CompileUnitNotificationService;
        private readonly IList<CompileUnitAttribute> m_AttributeChanges;
    }

    /// <summary>
    /// Per-unit change exposed to external handlers, with the internal change flags converted to
    /// CompileUnitChangeTypes.
    /// </summary>
    internal class ExternalCompileUnitChange : Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.ICompileUnitChange
    {
        private ExternalCompileUnitChange(
            CompileUnitChangeTypes compileUnitChangeTypes,
            ICompileUnit changedCompileUnit)
        {
            CompileUnitChangeTypes = compileUnitChangeTypes;
            ChangedCompileUnit = changedCompileUnit;
        }

        public static ExternalCompileUnitChange Create(ICompileUnitChange compileUnitChange)
        {
            return new ExternalCompileUnitChange(CompileUnitNotificationConverter.Convert(compileUnitChange.Changes),
                                                 compileUnitChange.ChangedObject);
        }

        public CompileUnitChangeTypes CompileUnitChangeTypes { get; }
        public ICompileUnit ChangedCompileUnit { get; }
    }

    /// <summary>
    /// Wraps one internal change batch. Both derived values are computed on first access and then
    /// cached, so the batch is converted only once however often handlers read it.
    /// </summary>
    internal class ExternalCompileUnitChanges : Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.ICompileUnitChanges
    {
        private readonly ICompileUnitChanges m_CompileUnitChanges;
        private readonly Lazy<CompileUnitChangeTypes> m_ChangeTypes;
        private readonly Lazy<ExternalCompileUnitChange[]> m_ChangedCompileUnits;

        public ExternalCompileUnitChanges(ICompileUnitChanges compileUnitChanges)
        {
            m_CompileUnitChanges = compileUnitChanges;

            m_ChangedCompileUnits = new Lazy<ExternalCompileUnitChange[]>(() =>
                         m_CompileUnitChanges.ObjectChanges.Select(compileUnitChange =>
                                                                   ExternalCompileUnitChange.Create(compileUnitChange))
                                             .ToArray());

            // ORs each unit's change types, starting from 0. One unit with Title and another with
            // Comment gives Title | Comment, and an empty batch gives 0. Reading this value also
            // forces the change array to be built.
            m_ChangeTypes = new Lazy<CompileUnitChangeTypes>(() =>
                                                             m_ChangedCompileUnits.Value.Aggregate<ExternalCompileUnitChange, CompileUnitChangeTypes>(0,
                                                                                                          (current,
                                                                                                           changedCompileUnit) =>
                                                                                                          current |
                                                                                                          changedCompileUnit
                                                                                                              .CompileUnitChangeTypes));
        }

        public CompileUnitChangeTypes CumulatedChanges
        {
            get { return m_ChangeTypes.Value; }
        }

        public IEnumerable<Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.ICompileUnitChange> GetChangedCompileUnits()
        {
            return m_ChangedCompileUnits.Value;
        }

        public IEnumerable<IObjectAttributeChange> GetChangedAttributes(ICompileUnit compileUnit)
        {
            ICompileUnitChange change;
            // Returns null rather than an empty sequence when the batch holds no change for the
            // unit. Otherwise it yields one AttributeChange for each attribute name derived from
            // that unit's change flags.
            if (m_CompileUnitChanges.TryGetChange(compileUnit, out change))
            {
                return CompileUnitNotificationConverter.GetAttributeNames(change.Changes)
                    .Select(name => new AttributeChange(name));
            }
            return null;
        }
    }
}
