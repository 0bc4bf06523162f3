/*
 * Links a list index to a referenced tag and keeps the owning parent tag's multiplex array and
 * data type in step with that link. Assigning HmiTag stores the handle and runs HmiTagChanged,
 * which may set ListIndex to -1 or 0 and may set or clear the parent's MultiplexArray. It then
 * raises the change notification and calls AdjustMuxDataType, which asks the manager to
 * recalculate unless a different tag already holds the parent's multiplex array. DoIsReadonly,
 * DoIsValid and DoAdditionalFilterEx decide, per property, whether the value may be edited,
 * whether a candidate tag or index is accepted, and which tags the picker offers. Deletion,
 * copying and ArrayCount changes on the referred tag re-run the same adjustment paths.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
   #region HmiMultiplexEntry

   /// <summary>
   /// Represent an entry of the a multiplex array.
   /// </summary>
   [NonReusable]
   public class HmiMultiplexEntry : HmiObject, IHmiMultiplexEntry
   {
      /// <summary>
      /// Index of this entry in the multiplex list: -1 when the referenced tag is an array of more
      /// than one element or no tag has been assigned yet, 0 for a root entry, and positive for an
      /// ordinary position; most checks below treat "greater than 0" and "0 or below" as two
      /// separate cases.
      /// </summary>
      int listIndex;
      /// <summary>
      /// Handle of the referenced tag; it stays Empty until a tag is assigned.
      /// </summary>
      HmiObjectHandle hmiTag;

      /// <summary>
      /// Cache filled on the first read of TagManager.
      /// </summary>
      [NoCompare]
      [UtahIgnore]
      IHmiTagManager tagManager;

      /// <summary>
      /// While this is anything other than None, HmiTagChanged does nothing, so internal processing
      /// does not set the index or the parent's multiplex array a second time.
      /// </summary>
      [NoCompare]
      [UtahIgnore]
      UndoOperation undoState;

      // constructors
      public HmiMultiplexEntry()
      {
         // Starting at -1 lets the first non-array tag assignment move the index to 0 in
         // HmiTagChanged, which only applies that default while the index is still -1.
         this.listIndex = -1;
         this.hmiTag = HmiObjectHandle.Empty;
         this.tagManager = null;
         this.undoState = UndoOperation.None;
      }

      #region IHmiMultiplexEntry Members

      [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.MultiplexListIndexTypeConverter, " +
       "Common.Base.TypeConverters")]
      public int ListIndex
      {
         get { return this.listIndex; }
         set
         {
            // Equal values return at once, so PrepareModification and the change notification only
            // run for a real change.
            if (!this.listIndex.Equals(value))
            {
               // PrepareModification runs before the field is written, and the old value is kept
               // so that OnObjectChanged can report it.
               PrepareModification();
               int previousListIndex = this.listIndex;
               this.listIndex = value;
               // inform other objects and triggers notification
               OnObjectChanged("ListIndex", previousListIndex);
            }
         }
      }

      [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiTagTypeWithUDTConverter, " +
       "Common.Base.TypeConverters")]
      [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, " +
       "Startup", typeof(System.Drawing.Design.UITypeEditor))]
      [ApplicableTypes(".Tag.HmiTag", "Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor", "",
       "UseMultiplexing=0", true, false, ValidationStyle.ApplyReference)]
      public HmiObjectHandle HmiTag
      {
         get { return this.hmiTag; }
         set
         {
            // An unchanged handle skips the whole chain of reference update, index handling,
            // notification and data type adjustment.
            if (!this.hmiTag.Equals(value))
            {
               PrepareModification();
               HmiObjectHandle previous = this.hmiTag;
               // The new handle is stored through SetReference, with this entry passed in, rather
               // than by plain assignment.
               this.hmiTag.SetReference(this, value);
               // HmiTagChanged runs after the new handle is stored but before the HmiTag
               // notification, so any ListIndex change it makes is notified first.
               HmiTagChanged(value, previous);
               // inform other objects and triggers notification
               OnObjectChanged("HmiTag", previous);

               // Runs last so it sees the parent's MultiplexArray as HmiTagChanged may have just
               // set or cleared it.
               AdjustMuxDataType();
            }
         }
      }

      #endregion

      #region HmiObject overrides

      [NotScan]
      [Browsable(false)]
      public override IHmiPersistObject Properties
      {
         get
         {
            // Adds both fields to the base property store under the same names that the setter
            // reads back.
            IHmiPersistObject p = base.Properties;

            p["ListIndex"] = this.listIndex;
            p["HmiTag"] = this.hmiTag;

            return p;
         }
         set
         {
            // The base state is restored first, then the two fields are taken from the same store;
            // the casts need an int under "ListIndex" and a handle under "HmiTag".
            base.Properties = value;

            // The fields are written directly, not through the property setters, so loading a
            // state raises no PrepareModification, HmiTagChanged, notification or data type
            // adjustment.
            this.listIndex = (int)value["ListIndex"];
            this.hmiTag = (HmiObjectHandle)value["HmiTag"];

            // Called only after both values have been read out of the store.
            value.FreeAdditionalProperties();
         }
      }

      /// <summary>
      /// Can only make a property read-only, never writable: on the standard target the base result
      /// is returned unchanged.
      /// </summary>
      protected override bool DoIsReadonly(string propertyName)
      {
         bool isReadonly = base.DoIsReadonly(propertyName);

         // On any other target, ListIndex is always read-only. HmiTag is read-only when the parent
         // is a tag whose UseMultiplexing is false, and it keeps the base result when the parent
         // is not a tag or cannot be resolved.
         if (((IHmiProject)Context.Project).ProjectTarget != ProjectTargets.StandardTarget
             && !isReadonly)
         {
            if (propertyName != string.Empty)
            {
               switch (propertyName)
               {
                  case "ListIndex":
                     isReadonly = true;
                     break;
                  case "HmiTag":
                     if (TypeResolver.IsTag(this.Parent.HmiType))
                     {
                        IHmiTag t = this.Parent.GetHmiBaseObject(Context) as IHmiTag;
                        if (t != null)
                        {
                           isReadonly = !t.UseMultiplexing;
                        }
                     }
                     break;
               }
            }
         }
         return isReadonly;
      }

      /// <summary>
      /// Validates in layers: general checks on any handle value, then rules per property, then
      /// extra reference, shape and data type checks for HmiTag. Any failed step leaves the result
      /// false.
      /// </summary>
      protected override bool DoIsValid(string propertyName, Object valueToValidate,
       out MultiLanguageStringData invalidReason, ValidationScenario reason)
      {
         bool valid = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);

         HmiObjectHandle handle = HmiObjectHandle.Empty;
         IHmiObject valueToSet = null;

         // pre checks
         if (valid && valueToValidate is HmiObjectHandle)
         {
            handle = (HmiObjectHandle)valueToValidate;
            if (!(handle.IsEmpty))
            {
               // An entry may not refer to itself.
               if (handle == this.Handle)
               {
                  valid = false;
               }
               else
               {
                  // The resolved object is kept in valueToSet for the HmiTag checks further down.
                  // A resolved object that is deleted or destroyed is rejected.
                  valueToSet = handle.GetHmiObject(Context);

                  if (valueToSet is IHmiObjectState)
                  {
                     valid = !(((IHmiObjectState)valueToSet).Deleted) &&
                                !(((IHmiObjectState)valueToSet).Destroyed);
                  }
               }
            }
         }

         if (valid && propertyName != string.Empty)
         {
            switch (propertyName)
            {
               // Needs a non-empty handle to a tag and a parent that is a tag, so clearing the
               // reference is invalid. A value that is not a handle also fails, because handle is
               // still Empty.
               case "HmiTag":
                  valid = ((!handle.IsEmpty) && TypeResolver.IsTag(handle.HmiType)) &&
                             TypeResolver.IsTag(this.Parent.HmiType);
                  break;
               case "ListIndex":
                  // The upper bound comes from the root tag, the parent's MultiplexIndex, through
                  // its data type's DefaultLimitHigh. For example, a limit of "255" rejects index
                  // 256 with ListIndexTooHigh_Error naming the value, the root tag and the parent
                  // tag.
                  IHmiTag tList = this.Parent.GetHmiBaseObject(Context) as IHmiTag;
                  if (tList != null)
                  {
                     IHmiTag tRoot = tList.MultiplexIndex.GetHmiBaseObject(Context) as IHmiTag;
                     if (tRoot != null)
                     {
                        IHmiDataTypeInternal dataTypeInternal = tRoot.DataType.GetHmiBaseObject(Context) as IHmiDataTypeInternal;
                        double limitHigh;
                        // If any lookup yields null or the limit text does not parse as a double,
                        // the earlier result stands. No lower bound is checked here.
                        if ((dataTypeInternal != null) && double.TryParse(dataTypeInternal.DefaultLimitHigh, out limitHigh))
                        {
                           valid = Convert.ToDouble(valueToValidate) <= limitHigh;
                           if (!valid)
                           {
                              object[] arguments = { valueToValidate, tRoot.Name, tList.Name };
                              invalidReason = new MultiLanguageStringData("ListIndexTooHigh_Error", TypeResolver.MultiplexEntry, arguments);
                           }
                        }
                     }
                  }
                  break;
               // Any other property name, reached only while still valid, stays valid.
               default:
                  valid = true;
                  break;
            }

            // if already not valid or there is no item to validate reference and type must be valid
            if (valid && "HmiTag".Equals(propertyName))
            {
               // validate reference
               valid = handle != this.Parent;

               // The detailed checks only run when the handle resolved to an object; the parent's
               // own handle was rejected just above.
               if (valid && (valueToSet != null))
               {
                  bool isStringArray = false;

                  IHmiObject tValueToSet = valueToSet.BaseHmiObject;
                  if (tValueToSet is IHmiTag)
                  {
                     IHmiTag t = tValueToSet as IHmiTag;
                     IDataTypeInfoService service = t.DataType.GetHmiBaseObject(Context) as IDataTypeInfoService;
                     bool isSimpleString = (service != null) && (service.IsExternalStringType());
                     // The candidate's parent counts as a tag only when it is not a structure.
                     // isMultiplexingEnd is true when the candidate is an element of an array tag
                     // with more than one element.
                     IHmiTag parentTag = TypeResolver.IsStructure(t.Parent.HmiType)
                        ? null
                        : t.Parent.GetHmiBaseObject(Context) as IHmiTag;
                     bool isMultiplexingEnd =
                        (parentTag != null) && ((IHmiArray)parentTag).ArrayCount > 1;

                     // Validate if multiplexing is not used and current count is 1 then not valid
                     valid = !t.UseMultiplexing && !isMultiplexingEnd;

                     // validate if not a structure than truly has not array elements and is not a simple structure
                     valid = valid && ((!t.IsStructure) || (!t.IsArray));

                     // validate if a hmi tag with structure than counts and size is not 1 except for multiplexing entries
                     if (valid && (t is IHmiTagInternal))
                     {
                        // A positive index needs a plain scalar: no children and ArrayCount
                        // exactly 1. At 0 or -1 the candidate may instead be an array of more than
                        // one element that is not an external string type. For example, ArrayCount
                        // 10 with children passes at index 0 and fails at index 3.
                        if (0 < this.listIndex)
                        {
                           valid = (((IHmiTagInternal)t).ChildCount == 0) && ((1 == ((IHmiArray)t).ArrayCount));
                        }
                        else
                        {
                           valid = (((IHmiTagInternal)t).ChildCount == 0) || ((1 < ((IHmiArray)t).ArrayCount) && !isSimpleString);
                        }
                     }

                     // validate if array element and not empty or only one entry and number of entries is 1
                     if (valid)
                     {
                        // The TagEditor scenario is tested as a bit inside reason. In that
                        // scenario isStringArray just reflects whether the candidate has more than
                        // one element.
                        if ((int)ValidationScenario.TagEditor == ((int)reason & (int)ValidationScenario.TagEditor))
                        {
                           isStringArray = 1 < ((IHmiArray)t).ArrayCount;
                        }
                        else
                        {
                           IHmiTag multiplexArrayElement = Parent.GetHmiBaseObject(Context) as IHmiTag;
                           if (multiplexArrayElement != null)
                           {
                              // Otherwise, once the parent already holds a multiplex array,
                              // isStringArray is set and only a negative index stays valid.
                              HmiObjectHandle mux = multiplexArrayElement.MultiplexArray;
                              {
                                 if (!(mux.IsEmpty))
                                 {
                                    isStringArray = true;
                                    valid = 0 > listIndex;
                                 }
                              }
                           }                     
                        }
                     }
                  }

                  // validate if size is the same for the string element
                  if (valid && (valueToSet is IServiceProvider))
                  {
                     // Compares the data type services of the candidate (1) and the parent (2);
                     // the step is skipped unless both are found.
                     IServiceProvider serviceProvider = Parent.GetHmiObject(Context) as IServiceProvider;

                     IDataTypeInfoService serviceDataType1 = ((IServiceProvider)valueToSet).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                     IDataTypeInfoService serviceDataType2 = serviceProvider.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                     if ((serviceDataType1 != null) && (serviceDataType2 != null))
                     {
                        if (!isStringArray)
                        {
                           // Unless isStringArray is set, a candidate whose type id is "time of
                           // day", in any letter case, is rejected.
                           valid = String.Compare(serviceDataType1.AsTypeId, "time of day", true) != 0;
                        }

                        if (valid)
                        {
                           MuxFamily externalFamily = ((IHmiMultiplexEntryManagerInternal)this.Manager).GetDataTypeFamily(serviceDataType2);
                           MuxFamily internalFamily = ((IHmiMultiplexEntryManagerInternal)this.Manager).GetDataTypeFamily(serviceDataType1);

                           // An Unknown family on the parent side is treated as Generic before the
                           // families are compared.
                           switch (externalFamily)
                           {
                              case MuxFamily.Unknown:
                                 externalFamily = MuxFamily.Generic;
                                 break;
                           }

                           if (valid && !isStringArray)
                           {
                              // A Text family candidate is only accepted when isStringArray is
                              // set.
                              valid = !((MuxFamily.Text == internalFamily));
                           }

                           if (valid)
                           {
                              // A positive index needs the candidate's family to equal the
                              // parent's. At 0 or below, any family whose numeric value is not 0
                              // is accepted.
                              if (listIndex > 0)
                              {
                                 valid = externalFamily == internalFamily;
                              }
                              else
                              {
                                 valid = (uint)internalFamily != 0;
                              }
                           }
                        }
                     }
                  }
               }
            }
         }

         return valid;
      }

      /// <summary>
      /// Builds the extra picker filter for HmiTag only. It returns null, meaning no extra
      /// filtering, for other properties, for non-tag types, or when no tag manager is available.
      /// </summary>
      protected override IHmiObjectMemberSelector DoAdditionalFilterEx(string propertyName, Type applicableType)
      {
         IHmiObjectMemberSelector additionalFilter = null;

         if ("HmiTag".Equals(propertyName) && TypeResolver.IsTag(applicableType) &&
          this.TagManager != null)
         {
            HashSet<InternalDataTypes> muxFamily = null;

            // At index 0 or below, the picker offers numeric or string family types, or date-time
            // family types that also pass TagFlagFilter(1, 1).
            if (this.ListIndex <= 0)
            {
               // Show selectable elements that are valid for either Root or Multiplex Entries (ListIndex = 0)
               muxFamily = new HashSet<InternalDataTypes>(MultiplexEntryManager.NumericFamily);
               muxFamily.UnionWith(MultiplexEntryManager.StringFamily);

               additionalFilter = new MemberSelector(
                  new OrFilter(
                     this.TagManager.BuildDataTypeSelector(muxFamily, null),
                     new AndFilter(
                        this.TagManager.BuildDataTypeSelector(MultiplexEntryManager.DateTimeFamily, null),
                        new TagFlagFilter(1, 1))),
                  null);
            }
            else
            {
               // At a positive index, the allowed types are the members of the parent data type's
               // family, with Unknown widened to Generic. The filter stays null if the parent's
               // service cannot be found.
               IServiceProvider serviceProvider = this.Parent.GetHmiObject(Context) as IServiceProvider;
               if (serviceProvider != null)
               {
                  IDataTypeInfoService dataTypeService = serviceProvider.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                  if (dataTypeService != null)
                  {
                     MuxFamily externalFamily = ((IHmiMultiplexEntryManagerInternal)this.Manager).GetDataTypeFamily(dataTypeService);
                     switch (externalFamily)
                     {
                        case MuxFamily.Unknown:
                           externalFamily = MuxFamily.Generic;
                           break;
                     }

                     // Show the selected elements depending on the location to insert the tag
                     muxFamily = ((IHmiMultiplexEntryManagerInternal)this.Manager).GetFamilyMembers(externalFamily);
                     additionalFilter = this.TagManager.BuildDataTypeSelector(muxFamily, null);
                  }
               }
            }

            if (additionalFilter != null)
            {
               // Now A tag that has the UseMultiplexing can not be assigned to other tags or to the multiplex entry
               if (0 < this.ListIndex)
               {
                  IMemberSelectorFilter filterTagsWithState = this.TagManager.GetDefaultSelector(DefaultTagSelectors.Tags);
                  IHmiObjectMemberSelector multiplexSelector = this.TagManager.BuildDataTypeSelector(InternalDataTypes.Multiplex, null);
                  if (multiplexSelector != null)
                  {
                     filterTagsWithState = new OrFilter(
                        filterTagsWithState,
                        new AndFilter(
                           multiplexSelector,
                           new TagFlagFilter(1, 1)));
                  }
                  additionalFilter.AddFilter(filterTagsWithState);

                  IHmiObjectMemberSelector dateTimeSelector = this.TagManager.BuildDataTypeSelector(
                     new MemberSelector(new NameFilter("Time of Day"), null) as IHmiObjectMemberSelector);
                  if (dateTimeSelector != null)
                  {
                     additionalFilter.AddFilter(new NotFilter(dateTimeSelector));
                  }
               }
               else
               {
                  // At index 0 or below, only the single TagFlagFilter(4, 0) condition is added.
                  additionalFilter.AddFilter(new TagFlagFilter(4, 0));
               }
            }
         }

         return additionalFilter;
      }

      #endregion

      #region Delete/Copy Handling

      public override void Delete(bool root)
      {
         // Re-adjusts the parent's data type only when this entry is the root of the deletion, is
         // not a prototype, and the context is on the compact target.
         base.Delete(root);

         if (root && !Prototype && (Context != null) && Context.ProjectTarget == ProjectTargets.CompactTarget)
         {
            AdjustMuxDataType();
         }
      }

      public override bool FixReferences(ICopier copier, CopyTypes copyType, IHmiObject source)
      {
         // The adjustment runs only after base reference fixing succeeds and the copy is not a
         // template copy; a false result is returned as it is.
         bool ret = base.FixReferences(copier, copyType, source);
         if (ret)
         {
            if (copyType != CopyTypes.Template)
            {
               AdjustMuxDataType();
            }
         }
         return ret;
      }

      #endregion

      #region Event Handling

      protected override void DoOnReferredObjectChanged(
         object sender,
         ObjectChangedEventArgs args,
         int pendingNotifications)
      {
         // When a referred tag reports an ArrayCount change, HmiTagChanged re-runs with the same
         // handle as both new and old value.
         base.DoOnReferredObjectChanged(sender, args, pendingNotifications);

         IHmiObject referedObject = sender as IHmiObject;
         if ((referedObject != null) && (args != null) &&
             TypeResolver.IsTag(referedObject.HmiType) && "ArrayCount".Equals(args.PropertyName))
         {
            // Example: the tag at index 0 grows from 1 to 5 elements, so the index becomes -1 and
            // the parent's MultiplexArray is set to it. When it shrinks back to 1, the parent's
            // MultiplexArray is cleared and the index returns to 0.
            HmiTagChanged(this.hmiTag, this.hmiTag);
         }
      }

      #endregion

      /// <summary>
      /// Reacts on changes of the referred tag
      /// </summary>
      /// <param name="newValue">new value of the HmiTag</param>
      /// <param name="oldValue">old value of the HmiTag</param>
      private void HmiTagChanged(HmiObjectHandle newValue, HmiObjectHandle oldValue)
      {
         bool checkListIndex = false;

         // internal processing in progress do not take care about extra inner modification
         if (this.undoState == UndoOperation.None &&
             (Prototype || !Creating))
         {
            // The array handling only applies to an entry at index 0 or below whose new handle is
            // a tag.
            if ((0 >= this.listIndex) && TypeResolver.IsTag(newValue.HmiType))
            {
               //
               // the predicates are called to pre cache the access
               //
               IMemberSelectorFilter[] dummyPredicatesAsc = new IMemberSelectorFilter[] 
               {
                  new ParentFilter(Parent),
                  new ExcludeFilter(true, false, true),
                  new HmiObjectStateFilter(
                     HmiObjectStates.Dirty | HmiObjectStates.Deleted | HmiObjectStates.Checked ,
                     true)                        
               };
               new MemberSelector(dummyPredicatesAsc, "ListIndex ASC");

               IMemberSelectorFilter[] dummyPredicatesDesc = new IMemberSelectorFilter[] 
               {
                   new ParentFilter(Parent),
                   new ExcludeFilter(true, false, true),
                   new HmiObjectStateFilter(
                      HmiObjectStates.Dirty | HmiObjectStates.Deleted | HmiObjectStates.Checked ,
                      false)
               };
               new MemberSelector(dummyPredicatesDesc, "ListIndex ASC");

               IHmiTag tag = newValue.GetHmiBaseObject(Context) as IHmiTag;
               if (tag != null)
               {
                  // if item is a list set the list index to -1
                  int currentTagArrayCount = (tag as IHmiArray).ArrayCount;

                  if (1 < currentTagArrayCount)
                  {
                     // Set through the property, so PrepareModification and the ListIndex
                     // notification fire. The array tag then becomes the parent's MultiplexArray.
                     ListIndex = -1;
                     checkListIndex = true;

                     // set the assosiated multiplex tag entry
                     IHmiTag multiplexTagEntry = Parent.GetHmiBaseObject(Context) as IHmiTag;
                     if (multiplexTagEntry != null)
                     {
                        multiplexTagEntry.MultiplexArray = newValue;
                     }
                  }
               }

               // When the new tag is not an array of more than one element and a previous tag
               // existed, the parent's MultiplexArray is cleared.
               if (!checkListIndex && !oldValue.IsEmpty)
               {
                  // the hmi tag is part of the multiplexing the same we remove
                  // sometimes we have multiple assignment events
                  IHmiTag multiplexTagEntry = Parent.GetHmiBaseObject(Context) as IHmiTag;
                  if (multiplexTagEntry != null)
                  {
                     multiplexTagEntry.MultiplexArray = HmiObjectHandle.Empty;
                  }
               }
            }

            // An entry left at -1 that was not just turned into an array entry gets the default 0,
            // also through the property.
            if (!checkListIndex && (-1 == listIndex))
            {
               // set default to 0 only if not set before
               ListIndex = 0;
            }
         }
      }

      /// <summary>
      /// Adjust the data type of the multiplex array entry if necessary
      /// </summary>
      void AdjustMuxDataType()
      {
         // just to trigger the recalculation
         IHmiTag multiplexTag = Parent.GetHmiBaseObject(Context) as IHmiTag;
         // Returns without recalculating when the parent already holds a multiplex array that is a
         // different tag. In every other case, including a parent that is not a tag, the manager
         // recalculates for Parent.
         if (multiplexTag != null)
         {
            HmiObjectHandle mux = multiplexTag.MultiplexArray;
            {
               if (!(mux.IsEmpty) && (mux != hmiTag))
               {
                  return;
               }
            }
         }   

         ((IHmiMultiplexEntryManagerInternal)Manager).AdjustMuxDataType(Parent);
      }

      [NotScan]
      [Browsable(false)]
      protected IHmiTagManager TagManager
      {
         get
         {
            // The lookup is retried on every read while ManagerHost is null or the looked-up
            // object is not an IHmiTagManager.
            if ((this.tagManager == null) && (this.ManagerHost != null))
            {
               this.tagManager = this.ManagerHost[TypeResolver.Tag] as IHmiTagManager;
            }
            return this.tagManager;
         }
      }
      /// <summary>
      /// Any value other than None suppresses HmiTagChanged until it is set back to None.
      /// </summary>
      [NotScan]
      [Browsable(false)]
      public UndoOperation UndoState
      {
         get { return this.undoState; }
         set { this.undoState = value; }
      }

   }
   #endregion

}
