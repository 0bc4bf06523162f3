/*
 * Supplies a tag's editing and lifecycle behaviour and reacts to changes in the objects it refers
 * to, all working on the shared hmiTag and the services of this partial class. Property-editor
 * hooks build selectors for which tags may be picked, seed data for newly created tags and return
 * input constraints per property. Delete, undelete, paste and device changes free, reclaim or
 * reassign the device-specific job number and choose a fitting connection and address. Reference
 * callbacks dispatch changes from addresses, connections, structures and other referred objects to
 * handlers, guarded against re-entry, and add or remove element tags when structure entries come
 * or go.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Cdah;
using Siemens.Welrator.Hmi.Utah.Common.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Daex;
using Siemens.Welrator.Hmi.Utah.Common.SortedStrings;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Services.Preferences;
using Siemens.Welrator.Hmi.Utah.Common.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Recipe;
using Siemens.Welrator.Hmi.Utah.ScreenModules;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis.DiagnosisClasses;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Table;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Tag {
  /// <summary>
  /// Summary description for TagCore.
  /// </summary>
  public partial class TagCore {

    /// <summary>
    /// check if address of structure member overflows.
    /// </summary>
    /// <param name="address">the address of the structure.</param>
    /// <returns>
    ///<c>true</c> if is overflow; otherwise <c>false</c>.<br/>
    ///</returns>
    private bool IsStructureAddressOverflow(IHmiAddress address)
    {
      // No overflow is reported whenever the check cannot be made: no tag, countdown-timer access,
      // a non-structure tag, no address or address service, no connection, or no context.
      if (hmiTag == null || hmiTag.AccessMode == AddressAccessMode.CountDownTimer ||!hmiTag.IsStructure || address == null || AddressService == null || hmiTag.Connection.IsEmpty || hmiTag.Context == null)
      {
        return false;
      }
      // The structure layout comes from the tag's data type object; without structure information
      // there is nothing to measure.
      IHmiStructureInternal structInternal = DataTypeObject as IHmiStructureInternal;
      if (structInternal == null)
      {
        return false;
      }
      // The structure's end is taken from the last list entry only: its offset plus its length,
      // with lengths below 1 counted as 1. For example, offset 10 with length 4 gives 14, and
      // offset 10 with length 0 gives 11.
      int specifiedLength = 0;
      IList structEntries = structInternal.StructureEntries;
      if (structEntries != null && structEntries.Count > 0)
      {
        IHmiStructureEntry entry = structEntries[structEntries.Count - 1] as IHmiStructureEntry;
        if (entry != null)
        {
          int structOffset = entry.StructOffset;
          int length = entry.Length;
          specifiedLength = structOffset + (length < 1 ? 1 : length);
        }
      }
      // Structures that end at 2 or less are never flagged.
      if (specifiedLength <= 2)
      {
        return false;
      }
      // The connection is resolved only for its driver name, which every address service call
      // below needs.
      IHmiConnection IConnect = hmiTag.Connection.GetHmiBaseObject(hmiTag.Context) as IHmiConnection;
      if (IConnect == null)
      {
        return false;
      }
      string driver = IConnect.Driver;
      // Two independent copies are made before srcAddr is touched: lastAddr is a snapshot of the
      // values before limiting, and firstAddr is shifted later.
      IList srcAddr = address.AddressElementList;
      IList lastAddr = CloneAddressList(srcAddr);
      IList firstAddr = CloneAddressList(srcAddr);
      if (srcAddr == null || firstAddr == null)
      {
        return false;
      }
      // srcAddr is limited to the driver's value range in both directions and then compared with
      // the snapshot. A nonzero comparison with the out flag set is reported as overflow.
      AddressService.LimitAddressValues(srcAddr, driver, ValueLimitations.Both);
      if (AddressService.CompareAddressNumeric(driver, srcAddr, lastAddr, out bool result) != 0 && result)
      {
        return true;
      }
      // The copy is moved by specifiedLength - 2, e.g. by 12 for a structure ending at 14. It
      // counts as overflow when it then compares equal to the limited start with the out flag set.
      AddressService.OffsetAddressValues(firstAddr, driver, specifiedLength - 2, 0);
      if (AddressService.CompareAddressNumeric(driver, firstAddr, srcAddr, out result) == 0 && result)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// provide the deep copy of IList.
    /// </summary>
    /// <param name="sourceList">the source list.</param>
    /// <returns>new instance of source list.</returns>
    private IList CloneAddressList(IList sourceList)
    {
      // Null input gives null and an empty list gives an empty list. Each element is copied
      // through its own Clone, and elements that are not ICloneable are left out, so the copy can
      // be shorter than the source.
      if (sourceList == null)
      {
        return null;
      }
      ArrayList list = new ArrayList();
      for (int i = 0; i < sourceList.Count; i++)
      {
        ICloneable cloneSource = sourceList[i] as ICloneable;
        if (cloneSource != null)
        {
          list.Add(cloneSource.Clone());
        }
      }
      return list;
    }
    #region ITagServices Members

    /// <summary>
    /// Builds the selector that limits which tags may be chosen for a limit, value-tag or
    /// multiplex-index property. It returns null for other properties, for non-tag types, or when
    /// the needed services or manager are missing.
    /// </summary>
    public virtual IHmiObjectMemberSelector DoAdditionalFilterEx(string propertyName, Type applicableType) {
      IHmiObjectMemberSelector selector = null;

      TagPersistObject.PropertyIndex propertyIndex = TagPersistObject.PropertyNameToIndex(propertyName);
      switch (propertyIndex) {
        case TagPersistObject.PropertyIndex.LimitHigh:
        case TagPersistObject.PropertyIndex.LimitHighLow:
        case TagPersistObject.PropertyIndex.LimitLow:
        case TagPersistObject.PropertyIndex.LimitLowHigh:
        case TagPersistObject.PropertyIndex.LowerValueTag:
        case TagPersistObject.PropertyIndex.UpperValueTag:
          // some limiter processing
          if (TypeResolver.IsTag(applicableType) && DataTypeInfoService != null && hmiTag.Manager != null) {
            // UInt32 and VoidPointer tags accept the wider DataTypesForTimerAndUInt32 set. Any
            // other type accepts only tags of exactly its own internal type.
            HashSet<InternalDataTypes> dataTypes;
            InternalDataTypes internalDataType = (InternalDataTypes)DataTypeInfoService.InternalDataType;
            if (internalDataType == InternalDataTypes.UInt32 || internalDataType == InternalDataTypes.VoidPointer) {
              dataTypes = DataTypesForTimerAndUInt32;
            }
            else {
              dataTypes = new(new InternalDataTypes[] { internalDataType });
            }
            selector = ((IHmiTagManager)hmiTag.Manager).BuildDataTypeSelector(dataTypes);
            if (selector != null) {
              // The tag itself is excluded, so a limit cannot point at its own tag, and only
              // single tags remain selectable.
              selector.AddFilter(new NotFilter(new IdFilter(hmiTag.Id)));
              selector.AddFilter(StaticTagSelectors.SingleTagSelector);
            }
          }
          break;
        case TagPersistObject.PropertyIndex.MultiplexIndex:
          if (TypeResolver.IsTag(applicableType) && hmiTag.Manager != null) {
            // filter out time of day string
            selector = ((IHmiTagManager)hmiTag.Manager).BuildDataTypeSelector(DataTypesForMultiplexIndex);
            MemberSelector todSelector = new(new NameFilter("\'Time of Day\'"));
            IHmiObjectMemberSelector notSelector = ((IHmiTagManager)hmiTag.Manager).BuildDataTypeSelector(todSelector);
            if (notSelector != null) {
              selector?.AddFilter(new NotFilter(notSelector));
            }
            // filter out the tags which offers array elements
            selector?.AddFilter(StaticTagSelectors.NoArrayTagsSelector);
          }
          break;
      }
      return selector;
    }

    /// <summary>
    /// When a tag is created from one of the limit or value-tag properties, the init data is seeded
    /// with this tag's DataType so the new tag gets the same type. The dictionary is created if the
    /// caller passed null, and the ref parameter hands it back; other properties leave it
    /// unchanged.
    /// </summary>
    public virtual System.Collections.IDictionary DoInitData(ref System.Collections.IDictionary initData, System.Type typeToCreate, string propertyName, string filter)
    {
      if (TypeResolver.IsTag(typeToCreate))
      {
        TagPersistObject.PropertyIndex propertyIndex = TagPersistObject.PropertyNameToIndex(propertyName);
        switch (propertyIndex)
        {
          case TagPersistObject.PropertyIndex.LimitHigh:
          case TagPersistObject.PropertyIndex.LimitHighLow:
          case TagPersistObject.PropertyIndex.LimitLow:
          case TagPersistObject.PropertyIndex.LimitLowHigh:
          case TagPersistObject.PropertyIndex.LowerValueTag:
          case TagPersistObject.PropertyIndex.UpperValueTag:
            if (initData == null)
            {
              initData = new ListDictionary();
            }
            initData["DataType"] = hmiTag.DataType;
            break;
        }
      }
      return initData;
    }

    public virtual IUserInputConstraints DoGetUserInputConstraints(string propertyName)
    {
      IUserInputConstraints constraints = null;
      // Comment and any property not listed get null, meaning no constraints.
      TagPersistObject.PropertyIndex propertyIndex = TagPersistObject.PropertyNameToIndex(propertyName);
      switch (propertyIndex)
      {
        case TagPersistObject.PropertyIndex.Comment:
          break;
        case TagPersistObject.PropertyIndex.LimitHigh:
        case TagPersistObject.PropertyIndex.LimitHighLow:
        case TagPersistObject.PropertyIndex.LimitLow:
        case TagPersistObject.PropertyIndex.LimitLowHigh:
        case TagPersistObject.PropertyIndex.LowerValueTag:
        case TagPersistObject.PropertyIndex.UpperValueTag:
          {
            // Limit properties hold either a constant or a tag reference: a constant is checked
            // against the data type, a tag against name rules, and any other value gets no
            // constraints.
            object value = ((IPropertyAccess)hmiTag)[propertyName];
            if (value is HmiObjectHandle wh)
            {
              if (TypeResolver.IsConstValue(wh.HmiType))
              {
                constraints = DataTypeInfoService as IUserInputConstraints;
              }
              else if (TypeResolver.IsTag(wh.HmiType))
              {
                constraints = ObjectNameConstraints;
              }
            }
          }
          break;
        case TagPersistObject.PropertyIndex.LowerValueConst:
        case TagPersistObject.PropertyIndex.StartValue:
        case TagPersistObject.PropertyIndex.UpperValueConst:
          constraints = DataTypeInfoService as IUserInputConstraints;
          break;
        case TagPersistObject.PropertyIndex.ScalingASHigh:
        case TagPersistObject.PropertyIndex.ScalingASLow:
        case TagPersistObject.PropertyIndex.ScalingOSHigh:
        case TagPersistObject.PropertyIndex.ScalingOSLow:
          constraints = ScalingConstraints;
          break;
        case TagPersistObject.PropertyIndex.JobNumber:
          constraints = JobNumberConstraints;
          break;
        case TagPersistObject.PropertyIndex.Length:
          {
            // Length is constrained only for DateAndTime, Counter and Timer tags; all other types
            // get null.
            IDataTypeInfoService dataTypeInfo = DataTypeInfoService;
            if (dataTypeInfo == null)
            {
              break;
            }
            InternalDataTypes dataType = (InternalDataTypes)dataTypeInfo.InternalDataType;
            if (dataType != InternalDataTypes.DateAndTime && dataType != InternalDataTypes.Counter && dataType != InternalDataTypes.Timer)
            {
              break;
            }
            // The maximum is the smaller of ByteCount and proxy max length times ArrayCount. For
            // example, ByteCount 8, proxy length 2 and ArrayCount 3 give 6, allowing 1 to 6; a
            // maximum of 0 allows only 0.
            int maxLength = dataTypeInfo.ByteCount;
            int length = GetTagProxyMaxLength();
            if ((length * dataTypeInfo.ArrayCount) < maxLength)
            {
              maxLength = length * dataTypeInfo.ArrayCount;
            }
            if (maxLength == 0)
            {
              constraints = new ConstantUserInputConstraints(typeof(int), 0, 0);
            }
            else
            {
              constraints = new ConstantUserInputConstraints(typeof(int), 1, maxLength);
            }
          }
          break;
        case TagPersistObject.PropertyIndex.DisplayName:
          constraints = new BasicUserInputConstraints(HmiTag.MaxLenOfDisplayName, typeof(int));
          break;
      }
      return constraints;
    }

    /// <summary>
    /// Releases the children and the job number of the deleted tag.
    /// </summary>
    public virtual void Delete(bool root)
    {
      // Child element tags are released here explicitly. A job number in the range 1 to 100 is
      // returned to the device-specific pool, and numbers outside that range are not touched.
      if (hmiTag.ChildCount != 0)
      { // for some reason the structure entries are not handled, if the parent tag is deleted
        OnChildrenRemoved();
      }
      if (hmiTag.JobNumber >= 1 && hmiTag.JobNumber <= 100)
      {
        UniqueNumber.FreeDeviceSpecificUniqueNumber(hmiTag, "JobNumber", hmiTag.JobNumber);
      }
    }

    /// <summary>
    /// Undeletes the HMI Object.
    /// </summary>
    public virtual void UnDelete(bool root)
    {
      // Children are re-added, and a job number in 1 to 100 is claimed again.
      if (this.hmiTag.ChildCount != 0)
      { // for some reason the structure entries are not handled, if the parent tag is deleted
        this.OnChildrenAdded();
      }
      if (hmiTag.JobNumber >= 1 && hmiTag.JobNumber <= 100)
      {
        // If the old number is now taken, another free number is used instead. int.MaxValue means
        // none was found, and the old number is kept; a real change is reported as a warning
        // naming the old and new numbers.
        int newJobNumber = UniqueNumber.FindDeviceSpecificUniqueNumber(hmiTag, "JobNumber", hmiTag.JobNumber);
        if (hmiTag.JobNumber != newJobNumber && newJobNumber != int.MaxValue)
        {
          int oldJobNumber = hmiTag.JobNumber;
          hmiTag.TagPersistObject.JobNumber = newJobNumber;
          MultiLanguageString mls = new MultiLanguageString("CheckTag_JobNumberChanged", TypeResolver.Tag, hmiTag.Name, oldJobNumber, newJobNumber);
          SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.AllChannels, 0, MessageLevels.Warning,
                                                                mls, string.Empty, null, string.Empty, hmiTag.Handle);
        }
      }
    }
    /// <summary>
    /// Propagate device to associated HMI objects.
    /// </summary>
    /// <param name="deviceType">Type of the device.</param>
    /// <param name="subType">Type of the sub.</param>
    public virtual void SetDeviceDefaults(System.Type deviceType, System.Type subType)
    {
      // hmiHandle keeps the current connection for the final comparison, while connection starts
      // empty. If the device, deviceType or ManagerHost is missing, it stays empty and the tag's
      // connection is cleared.
      HmiObjectHandle hmiHandle = hmiTag.Connection;
      HmiObjectHandle connection = HmiObjectHandle.Empty;

      IHmiObject device = hmiTag.Device;
      if (device != null && deviceType != null && hmiTag.ManagerHost != null)
      {
        connection = hmiHandle;
        if (!connection.IsEmpty)
        {
          // The current connection is kept only if it still exists, is not deleted and belongs to
          // the tag's device.
          IHmiObject connObj = connection.GetHmiBaseObject(hmiTag.ManagerHost);
          if (device == null || connObj == null || connObj.Deleted || connObj.Device != device)
          {
            connection = HmiObjectHandle.Empty;
          }
        }

        if (connection.IsEmpty)
        {
          IHmiObjectManagerDataAccess dataAccess = hmiTag.ManagerHost[TypeResolver.Connection] as IHmiObjectManagerDataAccess;
          if (dataAccess != null)
          {
            // Otherwise the first visible, active connection of the device in name order is
            // chosen, skipping FreePortConnectionName and the other excluded driver. Objects that
            // are not IHmiConnection are accepted as they are.
            MemberSelector selector = Selector.Create("Visible=1 AND Active=1", device, TypeResolver.Connection, "Name ASC");
            IList objects = DAHelper.LoadObjects(dataAccess, selector);
            foreach (IHmiObject hmiObj in objects)
            {
              if (hmiObj != null && device == hmiObj.Device)
              {
                IHmiConnection conn = hmiObj.BaseHmiObject as IHmiConnection;
                if (conn == null || (conn.Driver != FreePortConnectionName && conn.Driver != "Schneider MODBUS TCPIP Server"))
                {
                  connection = hmiObj.Handle;
                  break;
                }
              }
            }
          }
        }
      }

      // The connection is assigned only when it differs from the current one.
      if (hmiHandle != connection)
      {
        hmiTag.Connection = connection;
      }
      // Length and valid flags are recomputed after the connection is settled and before the
      // address is adapted to it.
      AdjustLength();
      UpdateValidFlags();

      string driver;
      string options;
      GetConnectionInfo(hmiTag.Connection, out driver, out options);

      // Without a connection the address is cleared and access falls back to User. Otherwise the
      // address service adapts the existing address to the new connection.
      if (hmiTag.Connection.IsEmpty)
      {
        hmiTag.Address = HmiObjectHandle.Empty;
        hmiTag.AccessMode = AddressAccessMode.User;
      }
      else
      {
        IAddressService addrService = (IAddressService)hmiTag.Context.GetService(typeof(IAddressService));
        hmiTag.Address = addrService.AdjustAddress(hmiTag, hmiTag.Address, false);
      }
    }

    /// <summary>
    /// Always returns true. A pasted root structure tag first recomputes its address-derived data;
    /// element tags and other copy types skip this.
    /// </summary>
    public virtual bool FixReferences(ICopier copier, CopyTypes copyType)
    {
      if (copyType != CopyTypes.None)
      {
        if (copyType == CopyTypes.Paste && hmiTag.IsStructure && !hmiTag.IsStructureElement)
        {
          DoAddressChangedInternal();
        }
        if (hmiTag.JobNumber >= 1 && hmiTag.JobNumber <= 100)
        {
          int newJobNumber;

          // A paste of an existing tag keeps its job number when it matches previousJobNumber, or
          // when fewer than two tags on the device carry it. Creating tags and other copy types go
          // straight to the search for a new number.
          if (!hmiTag.Creating && copyType == CopyTypes.Paste)
          {
            if (previousJobNumber == hmiTag.JobNumber)
            {
              // Paste - Same JobNumber because it was same Pasted same Tag twice
              return true;
            }

            // Paste - We can get the copied Tag with DataAccess!
            MemberSelector selector = new(new StringFilter("JobNumber=" + hmiTag.JobNumber.ToString()),
                                                                            new DeviceFilter(hmiTag.Device, hmiTag.HmiType), null);
            // For example, if the original and the pasted copy both carry job number 5, two tags
            // match and the copy must take a new number.
            IList matchingTags = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)hmiTag.Manager, selector);
            if (matchingTags.Count < 2)
            {
              // we are single the same Tag as before
              return true;
            }
          }

          // search for new job number
          newJobNumber = UniqueNumber.FindDeviceSpecificUniqueNumber(hmiTag, "JobNumber", hmiTag.JobNumber);
          // int.MaxValue means no free number was found, so the current number stays.
          if (newJobNumber != int.MaxValue)
          {
            int oldJobNumber = hmiTag.JobNumber;
            hmiTag.TagPersistObject.JobNumber = newJobNumber;
            // The warning is raised only if assigning the found number actually changed it.
            if (hmiTag.JobNumber != oldJobNumber)
            {
              MultiLanguageString mls = new MultiLanguageString(
                  "CheckTag_JobNumberChanged",
                  TypeResolver.Tag,
                  hmiTag.Name, oldJobNumber, hmiTag.JobNumber);
              SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.AllChannels, 0, MessageLevels.Warning,
                                          mls, string.Empty, null, string.Empty, hmiTag.Handle);
            }
          }
        }
      }
      return true;
    }
    /// <summary>
    /// Gets the serialized data of the tag.
    /// </summary>
    /// <returns>The serialized data of the tag.</returns>
    public virtual object GetData()
    {
      // The copy/paste payload bundles the tag with its data type information.
      return new HmiTagCopyPasteData(hmiTag, DataTypeInfoService);
    }

    /// <summary>
    /// returns the info Text of the tag
    /// </summary>
    public virtual string GetInfoText()
    {
      // Multiplexed tags get a fixed resource text and a missing address gets the
      // undefined-address text. Countdown timers get the address manager's undefined text, and
      // other tags get the address object's own info text. The result is empty when the address
      // object exposes no resources.
      string info = string.Empty;

      if (hmiTag.UseMultiplexing)
      {
        info = hmiTag.GetString("MultiplexInfoText");
      }
      else
      {
        HmiObjectHandle addr = hmiTag.Address;
        if (addr.IsEmpty)
        {
          info = hmiTag.GetUndefinedString("Address");
        }
        else if (hmiTag.AccessMode == AddressAccessMode.CountDownTimer)
        {
          IHmiObjectResources taghc = addr.GetHmiBaseObject(hmiTag.Context) as IHmiObjectResources;
          if (taghc != null)
          {
            info = ((IHmiObjectManagerResources)taghc).GetUndefinedString("Address");
          }
        }
        else
        {
          IHmiObjectResources addrc = addr.GetHmiBaseObject(hmiTag.Context) as IHmiObjectResources;
          if (addrc != null)
          {
            info = addrc.GetInfoText();
          }
        }
      }
      return info;
    }

    public virtual bool HasChildren(Type hmiType)
    {
      // Only tag-type children are reported; any other type gives false.
      bool hasChildren = false;
      if (TypeResolver.IsTag(hmiType))
      {
        hasChildren = HasChildrenInternal(hmiType);
      }
      return hasChildren;
    }


    /// <summary>Returns the collection of children of a HmiObject</summary>
    /// <param name="hmiType">Hmi type of children</param>
    /// <returns>Colection of children</returns>
    public virtual IHmiObjectCollection GetChildCollection(IHmiObjectMemberSelector selector, Type hmiType)
    {
      // Wraps the current ChildModel. It returns null when the type is not a tag type or there are
      // no children.
      IHmiObjectCollection list = null;
      if (TypeResolver.IsTag(hmiType) && this.ChildModel != null && this.ChildModel.Count > 0)
      {
        list = new HmiObjectCollection2(this.ChildModel);
      }
      return list;
    }

    #endregion

    #region IReferenceSharing Members
    public void ReferredObjectChanged(IHmiObject refObject, ObjectChangedEventArgs args, int pendingNotifications)
    {
      // Re-entry guard: while a dispatch runs, changes raised back into this method by the
      // handlers are dropped. The finally block resets the flag even if a handler throws.
      if (this.inReferredObjectChanged)
      {
        return;
      }
      this.inReferredObjectChanged = true;
      try
      {
        // The referred object's type picks exactly one handler, the first that matches; objects of
        // any other type are ignored.
        if (refObject != null)
        {
          if (TypeResolver.IsASAddress(refObject.HmiType))
          {
            HandleAddressChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsConnection(refObject.HmiType))
          {
            HandleConnectionChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsConstValue(refObject.HmiType))
          {
            HandleConstValueChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsDataType(refObject.HmiType))
          {
            HandleDataTypeChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsStructure(refObject.HmiType))
          {
            HandleStructureChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsStructureEntry(refObject.HmiType))
          {
            HandleStructureEntryChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsAnalogMessage(refObject.HmiType))
          {
            HandleAnalogMessageChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsMultiplexEntry(refObject.HmiType))
          {
            HandleMultiplexEntryChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsCycle(refObject.HmiType))
          {
            HandleCycleChanged(refObject, args, pendingNotifications);
          }
          else if (TypeResolver.IsSymbol(refObject.HmiType))
          {
            HandleSymbolChanged(refObject, args, pendingNotifications);
          }
        }
      }
      finally
      {
        this.inReferredObjectChanged = false;
      }
    }

#pragma warning disable S1144
    private void HandleAddressChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
    {
      if (args != null)
      {
        if (args.PropertyName != null)
        {
          // Changes to the element list, multiplex list, Lids, Crc or Rid recompute the
          // address-derived data, the array count and the area pointer validity.
          switch (args.PropertyName)
          {
            case "AddressElementList":
            case "MultiplexList":
            case "Lids":
            case "Crc":
            case "Rid":
              {
                DoAddressChangedInternal();
                CheckArrayCount();
                UpdateAreaPointerValid();
              }
              break;
          }
          // Address, Lids, Crc and Rid changes are forwarded as an ExtendedConfig change of the
          // tag's Address. "Address" itself only triggers this notification, not the recomputation
          // above.
          if (args.PropertyName == "Address" || args.PropertyName == "Lids" || args.PropertyName == "Crc" || args.PropertyName == "Rid")
          {
            hmiTag.BaseOnObjectChanged(AffectedCategories.ExtendedConfig, "Address", hmiTag.Address);
          }
          // Symbol handling runs only when no further notifications are pending, so a batch of
          // changes triggers it once, after the last one.
          if (pendingNotifications == 0)
          {
            this.HandleSymbolOnChangedAddress();
          }
        }
      }
    }
#pragma warning restore S1144
    private void HandleConnectionChanged(object sender, ObjectChangedEventArgs args)
    {
      // Forwards with zero pending notifications, so the change is treated as the last of its
      // batch.
      HandleConnectionChanged(sender, args, 0);
    }

    public void ReferredObjectAdded(IHmiObject refObject, IHmiObject hmiObject)
    {
      // Handles a new entry in a structure by creating its element tag, and a tag replaced in the
      // child model by swapping it in place. The length is readjusted in every case where both
      // objects are given.
      if (refObject != null && hmiObject != null)
      {
        if (TypeResolver.IsStructure(refObject.HmiType) && TypeResolver.IsStructureEntry(hmiObject.HmiType))
        {
          IHmiStructureEntry structureEntry = hmiObject.BaseHmiObject as IHmiStructureEntry;
          HmiTag child = CreateStructureEntry(structureEntry) as HmiTag;         // new element is not connected to structure tag
          // When the created element is missing, deleted or destroyed, a proxy is created and
          // converted, and its proxy core is disposed. Otherwise the element takes over open
          // references to its name.
          if (child == null || child.Deleted || child.Destroyed)                // CR 245328: check if child properly connected to structure
          { // no, this may indicate a dirty programming environment (i.e. the GUI is sending to many object changed messages)
            IHmiObject childProxy = CreateStructureChild(structureEntry); // so create an expired proxy of it ...
            ConvertProxyToTag(childProxy);                                // ... and remove its tag
            HmiTag hmitag = childProxy?.BaseHmiObject as HmiTag;
            if (hmitag != null)
            {
              ChildProxyCore proxy = hmitag.TagCore as ChildProxyCore;
              proxy?.Dispose();
            }
          }
          else
          {
            child.TakeOverOpenReference(child.Name, true);
          }
          // The child count, the parent's cached child model and a DataType change notification
          // are updated so that dependents see the new layout.
          this.HandleChildCountChanged();
          ClearParentChildModel(this.hmiTag);
          hmiTag.BaseOnObjectChanged(AffectedCategories.ExtendedConfig, "DataType", hmiTag.DataType);
        }
        else if (TypeResolver.IsTag(refObject.HmiType) && TypeResolver.IsTag(hmiObject.HmiType) && this.childModel != null)
        {
          int ndx = this.childModel.IndexOf(refObject);
          if (-1 != ndx)
          {
            // Inserting the new tag at the old index and then removing ndx + 1 replaces the old
            // tag while keeping the order of the list.
            this.childModel.Insert(ndx, hmiObject);
            this.childModel.RemoveAt(ndx + 1);
          }
        }
        this.AdjustLength();
      }
    }

    public void ReferredObjectRemoved(IHmiObject refObject, IHmiObject hmiObject)
    {
      // Only a structure entry removed from a structure is handled. The length is readjusted
      // before the element tag is deleted.
      if (refObject != null && hmiObject != null && TypeResolver.IsStructure(refObject.HmiType) && TypeResolver.IsStructureEntry(hmiObject.HmiType))
      {
        this.AdjustLength();
        IHmiStructureEntry structureEntry = hmiObject.BaseHmiObject as IHmiStructureEntry;
        if (structureEntry != null)
        {
          // The element tag is found by its StructureEntry id on the same device; only the first
          // match in name order is deleted.
          MemberSelector selector = Selector.Create(
              String.Format("StructureEntry.Id='{0}'", structureEntry.Id),
               hmiTag.Device, TypeResolver.Tag, "Name ASC");
          IList children = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)hmiTag.Manager, selector, true);
          if (children.Count > 0)
          {
            IHmiObject hmiobj = children[0] as IHmiObject;
            if (hmiobj != null)
            {
              IHmiTag tagChild = hmiobj.BaseHmiObject as IHmiTag;        // Force delete of structure element
              if (tagChild != null)
              {
                // Undeletable is cleared first so the delete of the element tag is not refused.
                tagChild.Undeletable = false;
                tagChild.Delete();
              }
            }
          }
        }
        // As on addition, the child count, the parent's cached child model and the DataType
        // notification are refreshed after the element is gone.
        this.HandleChildCountChanged();
        ClearParentChildModel(this.hmiTag);
        hmiTag.BaseOnObjectChanged(AffectedCategories.ExtendedConfig, "DataType", hmiTag.DataType);
      }
    }
    #endregion
  }
}
