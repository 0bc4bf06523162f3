/*
 * Builds a converter derived from IecplObjectBaseConverterInternal from an
 * IecplNotificationDescriptor and routes change events through it. Create derives the subscribed
 * properties from the descriptor. GetRelations adds one relation descriptor each for block
 * comments and titles when those properties are requested, plus one per link description, all
 * keyed by observed relation id. Text relations carry a CoreTextConverterInternal; link relations
 * carry NullConverter.Instance and an optional resolved type filter. At run time, property and
 * link changes are mapped to their IIECPLObject before being handed to the base helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.ObjectModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class IecplObjectNotificationConverterInternal : IecplObjectBaseConverterInternal
  {
    private readonly IecplNotificationDescriptor m_Descriptor;

    /// <summary>
    /// Passes null as the third base argument; every other setting comes from Create.
    /// </summary>
    private IecplObjectNotificationConverterInternal(bool notifyCreation, bool notifyDeletion,
      IDictionary<int, RelationDescriptor> relationDescriptors, IDictionary<int, IList<string>> subscriptionProperties
      , IecplObjectAttributeSetConverter converter, Action<IObjectChanges<IIECPLObject>> notificationHandler, IecplNotificationDescriptor descriptor) :
      base(notifyCreation, notifyDeletion, null, relationDescriptors, subscriptionProperties, converter,
        notificationHandler)
    {
      m_Descriptor = descriptor;
    }

    /// <summary>
    /// Properties and relations depend only on the descriptor, meta info and converter. The same
    /// handler is shared by the text converters and the base class.
    /// </summary>
    public static IecplObjectNotificationConverterInternal Create(IMetaInfo metaInfo, IecplNotificationDescriptor
      descriptor, IecplObjectAttributeSetConverter converter, Action<IObjectChanges<IIECPLObject>> notificationHandler)
    {
      var properties = converter.ConvertToProperties(descriptor);
      var relationDescriptors = GetRelations(metaInfo, descriptor, converter, notificationHandler);
      return new IecplObjectNotificationConverterInternal(descriptor.NotifyCreation, descriptor.NotifyDeletion,
        relationDescriptors, properties, converter, notificationHandler, descriptor);
    }

    public override string ToString()
    {
      return $"{GetType().Name} Description: {m_Descriptor}";
    }

    private static IDictionary<int, RelationDescriptor> GetRelations(IMetaInfo metaInfo,
      IecplNotificationDescriptor descriptor, IecplObjectAttributeSetConverter converter,
      Action<IObjectChanges<IIECPLObject>> notificationHandler)
    {
      // Keyed by ObservedRelation. Two entries for one relation id, for example a link description
      // on the block comment relation while Comment is requested, make Dictionary.Add throw
      // ArgumentException.
      var relations = new Dictionary<int, RelationDescriptor>();

      if (descriptor.Properties.Contains(IecplProperty.Comment))
      {
        // Ok, lets add comments related relations
        foreach (var commentRelation in GetCommentRelations(converter, notificationHandler))
        {
          relations.Add(commentRelation.ObservedRelation, commentRelation);
        }
      }

      if (descriptor.Properties.Contains(IecplProperty.Title))
      {
        var titleRelation = GetTitleRelation(converter, notificationHandler);
        relations.Add(titleRelation.ObservedRelation, titleRelation);
      }

      // Every link description in the descriptor becomes a relation, whichever properties are
      // requested.
      foreach (var linkChangeDescription in descriptor.Links)
      {
        var relationDescr = CreateRelDesc(metaInfo, linkChangeDescription);
        relations.Add(relationDescr.ObservedRelation, relationDescr);
      }
      return relations;
    }

    private static RelationDescriptor CreateRelDesc(IMetaInfo metaInfo, ILinkChangeDescription
      linkChangeDescription)
    {
      // Each flag is true when the change type shares a bit with its own value, Added or Removed,
      // or with All. Any type overlapping All therefore turns on both creation and deletion
      // notifications.
      bool createNotification = (linkChangeDescription.LinkChangeType & LinkChangeTypes.Added) !=
                                LinkChangeTypes.Undefined
                                || (linkChangeDescription.LinkChangeType & LinkChangeTypes.All) !=
                                LinkChangeTypes.Undefined;
      bool deleteNotification = (linkChangeDescription.LinkChangeType & LinkChangeTypes.Removed) !=
                                LinkChangeTypes.Undefined
                                || (linkChangeDescription.LinkChangeType & LinkChangeTypes.All) !=
                                LinkChangeTypes.Undefined;
      // Each TypeFilter entry is resolved through metaInfo.GetObjectType, keeping the same order.
      // An empty TypeFilter yields an empty array, while a null one passes null.
      if (linkChangeDescription.TypeFilter != null)
      {
        var typeFilter = new IObjectTypeInfo[linkChangeDescription.TypeFilter.Length];
        for (var ix = 0; ix < typeFilter.Length; ix++)
        {
          typeFilter[ix] = metaInfo.GetObjectType(linkChangeDescription.TypeFilter[ix]);
        }

        // Link relations use NullConverter.Instance and GetLinkedObjectsFlags.Defaults, whereas
        // the text relations pass a text converter and 0.
        return new RelationDescriptor(linkChangeDescription.RelationId,
          false, createNotification, deleteNotification, false, NullConverter.Instance,
          typeFilter, GetLinkedObjectsFlags.Defaults);
      }
      return new RelationDescriptor(linkChangeDescription.RelationId,
        false, createNotification, deleteNotification, false, NullConverter.Instance,
        null, GetLinkedObjectsFlags.Defaults);
    }


    private static IEnumerable<RelationDescriptor>
      GetCommentRelations(IecplObjectAttributeSetConverter converter, Action<IObjectChanges<IIECPLObject>> notificationHandler)
    {
      var relDescriptors = new List<RelationDescriptor>();

      // The text converter is bound to the same BlockComment id that the descriptor observes.
      NotificationConverter textConverter = new CoreTextConverterInternal(converter, notificationHandler,
        (int)GeneralBlockSourceData.BlockComment);
      var relDescriptor = new RelationDescriptor((int)GeneralBlockSourceData.BlockComment,
        false, true, true, false, textConverter, null, 0);
      relDescriptors.Add(relDescriptor);

      return relDescriptors;
    }

    private static RelationDescriptor GetTitleRelation(IecplObjectAttributeSetConverter converter, Action<IObjectChanges<IIECPLObject>> notificationHandler)
    {
      // The title relation uses the attribute set converter's comment relation id both for its
      // text converter and as the observed relation.
      NotificationConverter textConverter = new CoreTextConverterInternal(converter, notificationHandler, converter.CoreAttributesCommentRelationId);
      var result = new RelationDescriptor(converter.CoreAttributesCommentRelationId,
        false, true, true, false, textConverter, null, 0);
      return result;
    }

    #region Overrides of ConverterExternalBase

    public override void ProcessLinkChange(IecplObjectChanges
      iecplObjectChanges, ICoreObject
      changedObject, ILinkChange linkChange)
    {
      // Core objects without an IIECPLObject produce no change entry.
      var iecplObject = IecplConverter.GetIecplObject(changedObject);
      if (iecplObject == null)
      {
        return;
      }
      ProcessIecplLinkChange(iecplObjectChanges, iecplObject, linkChange);
    }

    public override void ProcessPropertyChange(IecplObjectChanges
      iecplObjectChanges, ICoreObject
      changedObject, ISafeAttributeChange attributeChange)
    {

      // Property changes follow the same rule, so unmapped core objects are skipped before the
      // base helper runs.
      var iecplObject = IecplConverter.GetIecplObject(changedObject);
      if (iecplObject == null)
      {
        return;
      }
      ProcessIecplPropertyChange(iecplObjectChanges, iecplObject, attributeChange);
    }

    #endregion
  }
}
