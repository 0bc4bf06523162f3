/*
 * Decides whether a power tag may be deleted by classifying each object that references it, and
 * holds static property name lists and data type sets shared by the class.
 * CheckSingleReference4PowerTag records each visited object id in the sorted idStack and returns
 * Undefined on a revisit, so reference cycles end. For a new id it branches on the referencing
 * object's type and returns True, False, or, for tags and multiplex entries, the result of
 * CheckAllReferences4PowerTag on the referencing tag. idStack is shared state across these
 * recursive calls. ForwardReferenceAdded raises a change notification only when a multiplex entry
 * starts referencing the tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.TableColumn;
using Siemens.Welrator.Hmi.Utah.Recipe;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Curve;
using Siemens.Welrator.Hmi.Utah.XYCurve;

// ReSharper disable CheckNamespace
namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public partial class TagCore
    {
        /// <summary>
        /// Checks the references of current power tag to determine whether a power tag can be deleted
        /// </summary>
        /// <param name="handle"> object handle to current check object</param>
        /// <returns>bool|undefined</returns>
        private BoolOrUndefined CheckSingleReference4PowerTag(HmiObjectHandle handle)
        {
            // idStack is kept sorted: BinarySearch returns the index when found, else the bitwise
            // complement of the insertion point. With [3, 7] and id 5 it returns -2, and ~(-2) = 1
            // inserts 5 between them.
            int i = idStack.BinarySearch(handle.Id);
            // The method never removes ids, so each id gets a full check at most once while
            // idStack keeps its contents; later visits only yield Undefined.
            if (0 <= i)
            {
                // we already visited that object
                // tell all the parents that yet can't delete the starting tag
                return BoolOrUndefined.Undefined;
            }
            // insert current id into the clone
            idStack.Insert(~i, handle.Id);

            // False is also the result when a branch below cannot resolve the referencing object
            // and so sets nothing.
            BoolOrUndefined deleteCurrentTag = BoolOrUndefined.False;

            Type handleType = handle.HmiType;
            // AS addresses, analog messages and bit messages yield False without resolving the
            // object.
            if (TypeResolver.IsASAddress(handleType) || TypeResolver.IsAnalogMessage(handleType) || TypeResolver.IsBitMessage(handleType))
            {
                deleteCurrentTag = BoolOrUndefined.False;
            }
            else
                if (TypeResolver.IsScreenItem(handleType))
                {
                    // Softkey screen items yield False, any other resolved screen item True, and
                    // an unresolved one stays False.
                    IHmiObject screenItem = handle.GetHmiBaseObject(hmiTag.Context);
                    if (screenItem != null)
                    {
                        // Currently only customized soft keys (functionkey) are allowed to use power tags that way
                        deleteCurrentTag = TypeResolver.IsScreenItemSoftkey(screenItem.SubType) ? BoolOrUndefined.False : BoolOrUndefined.True;
                    }
                }
                else
                    if (TypeResolver.IsTag(handleType))
                    {
                        // Tags referenced with their multiplex index are allowed
                        IHmiTag foreignTag = handle.GetHmiBaseObject(hmiTag.Context) as IHmiTag;
                        if (foreignTag != null)
                        {
                            // Only a tag that uses this tag as its multiplex index or multiplex
                            // array is followed further; any other tag reference yields False.
                            if (foreignTag.MultiplexIndex == hmiTag.Handle ||
                                foreignTag.MultiplexArray == hmiTag.Handle)
                            {
                                // Foreign tag uses current tag as multiplex tag -> this is exactly what we want
                                deleteCurrentTag = CheckAllReferences4PowerTag(foreignTag);
                            }
                            else
                            {
                                // Reference in wrong context -> avoid deleting
                                deleteCurrentTag = BoolOrUndefined.False;
                            }
                        }
                    }
                    else
                        if (TypeResolver.IsMultiplexEntry(handleType))
                        {
                            // Entries using current tag for multiplexing or calc curve always are allowed
                            IHmiObject foreignTagEntry = handle.GetHmiBaseObject(hmiTag.Context);
                            if (foreignTagEntry != null)
                            {
                                // The entry's parent is the tag that owns the entry, and that
                                // tag's references decide the outcome; if the entry or its parent
                                // cannot be resolved the result stays False.
                                IHmiObject foreignTag = foreignTagEntry.Parent.GetHmiBaseObject(hmiTag.Context);
                                if (foreignTag != null)
                                {
                                    deleteCurrentTag = CheckAllReferences4PowerTag(foreignTag);
                                }
                            }
                        }
                        else
                            if (TypeResolver.IsCurve(handleType))
                            {
                                // Curves as calculated curve or recording tag are allowed
                                IHmiCurve foreignCurve = handle.GetHmiBaseObject(hmiTag.Context) as IHmiCurve;
                                if (foreignCurve != null)
                                {
                                    // A curve gives True when this tag is its archive entry, or
                                    // when it is the trend tag and the trend type is Expression;
                                    // any other resolved curve gives False.
                                    if (foreignCurve.ArchiveEntry == hmiTag.Handle)
                                    {
                                        deleteCurrentTag = BoolOrUndefined.True;
                                    }
                                    else
                                        if (foreignCurve.TrendTag == hmiTag.Handle &&
                                            foreignCurve.TrendType == TrendType.Expression)
                                        {
                                            deleteCurrentTag = BoolOrUndefined.True;
                                        }
                                        else
                                        {
                                            deleteCurrentTag = BoolOrUndefined.False;
                                        }
                                }
                            }
                            else
                                if (TypeResolver.IsXYCurve(handleType))
                                {
                                    // XYCurves need special handling
                                    IHmiXYCurve foreignCurve = handle.GetHmiBaseObject(hmiTag.Context) as IHmiXYCurve;
                                    if (foreignCurve != null)
                                    {
                                        // Either axis counts for the archive entry; for trend tags
                                        // either axis counts too, but the curve's single TrendType
                                        // must be Expression.
                                        if (foreignCurve.XAxisArchiveEntry == hmiTag.Handle ||
                                            foreignCurve.YAxisArchiveEntry == hmiTag.Handle)
                                        {
                                            deleteCurrentTag = BoolOrUndefined.True;
                                        }
                                        else
                                            if ((foreignCurve.XAxisTrendTag == hmiTag.Handle ||
                                                foreignCurve.YAxisTrendTag == hmiTag.Handle) &&
                                                foreignCurve.TrendType == XYTrendType.Expression)
                                            {
                                                deleteCurrentTag = BoolOrUndefined.True;
                                            }
                                            else
                                            {
                                                deleteCurrentTag = BoolOrUndefined.False;
                                            }
                                    }
                                }
                                else
                                    if (TypeResolver.IsTableColumn(handleType))
                                    {
                                        // Table columns as calculated curve or recording tag are allowed
                                        IHmiTableColumn foreignColumn = handle.GetHmiBaseObject(hmiTag.Context) as IHmiTableColumn;
                                        if (foreignColumn != null)
                                        {
                                            // Table columns follow the curve rule: archive entry,
                                            // or tag with an Expression source type, give True,
                                            // and everything else gives False.
                                            if (foreignColumn.ArchiveEntry == hmiTag.Handle)
                                            {
                                                deleteCurrentTag = BoolOrUndefined.True;
                                            }
                                            else
                                                if (foreignColumn.Tag == hmiTag.Handle &&
                                                    foreignColumn.SourceType == TableColumnType.Expression)
                                                {
                                                    deleteCurrentTag = BoolOrUndefined.True;
                                                }
                                                else
                                                {
                                                    deleteCurrentTag = BoolOrUndefined.False;
                                                }
                                        }
                                    }
                                    else
                                        if (TypeResolver.IsRecipeEntry(handleType))
                                        {
                                            // As long the recipe could be part of tag sync everything is opened
                                            IHmiObject foreignRecipeEntry = handle.GetHmiBaseObject(hmiTag.Context);
                                            if (foreignRecipeEntry != null)
                                            {
                                                // A recipe entry's parent is its recipe; the result
                                                // follows that recipe's SyncTags flag, and stays
                                                // False when the entry or recipe cannot be resolved.
                                                IHmiRecipe foreignRecipe = foreignRecipeEntry.Parent.GetHmiBaseObject(hmiTag.Context) as IHmiRecipe;
                                                if (foreignRecipe != null)
                                                {
                                                    deleteCurrentTag = foreignRecipe.SyncTags ? BoolOrUndefined.True : BoolOrUndefined.False;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Any other referencing type gives True, unless the
                                            // tag has a context and the object resolves to an
                                            // IHmiObjectState with Deleted set; that case gives
                                            // False. A null context skips the lookup and keeps
                                            // True.
                                            deleteCurrentTag = BoolOrUndefined.True;
                                            if (hmiTag.Context != null)
                                            {
                                                IHmiObjectState foreignObject = handle.GetHmiBaseObject(hmiTag.Context) as IHmiObjectState;
                                                if (foreignObject != null && foreignObject.Deleted == true)
                                                {
                                                    deleteCurrentTag = BoolOrUndefined.False;
                                                }
                                            }
                                        }

            // Undefined comes only from the revisit check, or when CheckAllReferences4PowerTag
            // returns it for a tag or multiplex entry.
            return deleteCurrentTag;
        }

        /// <summary>
        /// Informs current tag that a new reference to current tag has been added at moment.
        /// </summary>
        /// <param name="handle">Reference to new object using current tag</param>
        public virtual void ForwardReferenceAdded(HmiObjectHandle handle)
        {
            // Only multiplex entries trigger a Signal category change for "MultiplexTags",
            // carrying this tag's handle; references of any other type are not announced here.
            if (TypeResolver.IsMultiplexEntry(handle.HmiType))
            {
                // Inform of references to Multiplex tag
                hmiTag.BaseOnObjectChanged(AffectedCategories.Signal, "MultiplexTags", hmiTag.Handle);
            }
        }

        // to be created-only properties -> do not initialize
        private static IList changeableStructureEntryProperties = new string[] { "ArrayCount" };
        /// <summary>
        /// These lists are untyped IList objects over string arrays, so IList.Contains compares
        /// names with exact, case-sensitive string equality; a property renamed elsewhere must be
        /// renamed here too.
        /// </summary>
        private static IList doNotInitProperties = new string[]
                                                    {
                                                        "Address", "AreaPointerValid", "TrendBufferValid", // property is invalid in array
                                                        "ArrayValid", "IsArray", "IsArrayElement", "IsStructure",
                                                        "IsStructureElement", "IsPowerTag"
                                                    };

        /// <summary>
        /// Property names a structure child can hold on its own, grouped as general, limit and
        /// scaling, archiving and multiplexing names; its multiplexing names also appear in
        /// multiplexIndependentProperties below.
        /// </summary>
        private static IList structureChildIndependentProperties = new string[]
            {
                "Comment", "StartValue",
                // Limit stuff
                "LimitLow", "LimitLowHigh", "LimitHighLow", "LimitHigh", "LimitLowMessage",
                "LimitLowHighMessage", "LimitHighLowMessage", "LimitHighMessage", "LimitLowMessageHandle",
                "LimitLowHighMessageHandle", "LimitHighLowMessageHandle",
                "LimitHighMessageHandle", "LinearScaling", "ScalingOSLow", "ScalingOSHigh", "ScalingASLow",
                "ScalingASHigh",
                // Archiving (without ArchiveGroups, ArchiveEntries and RtArchiveIndex, because ArchiveEntry takes the job for the children and RtArchiveIndex has no meaning for Structures)
                "LoggingCycle", "AcquisitionMode", "ToleranceOption", "UpperValueOption", "UpperValueTag",
                "UpperValueConst", "LowerValueOption", "LowerValueTag", "LowerValueConst", "DataLog",
                "UseMultiplexing", "MultiplexIndex", "MultiplexArray", "MultiplexTags", "JobNumber",
                "AcquisitionTriggerMode"
            };

        /// <summary>
        /// Arrays let their children differ only in Comment, much narrower than the structure list
        /// above.
        /// </summary>
        private static IList arrayChildIndependentProperties = new string[]
            {
                // ComputerName should not be in this list because it should be an array of the same tag
                "Comment",
            };
        /// <summary>
        /// Scaling, limit and archive property names that do not apply to arrays; several of them
        /// also appear in structureChildIndependentProperties, so the two lists overlap.
        /// </summary>
        private static IList arrayInvalidProperties = new string[]
            {
                // no scaling
                "LinearScaling", "ScalingASHigh", "ScalingASLow", "ScalingOSHigh", "ScalingOSLow",
                // no limits
                "LimitLow", "LimitLowHigh", "LimitHighLow", "LimitHigh", "LimitLowMessage",
                "LimitLowHighMessage", "LimitHighLowMessage", "LimitHighMessage",
                // no archive
                "UpperValueTag", "UpperValueConst", "LowerValueOption", "LowerValueTag", "LowerValueConst", "DataLog"
            };

        /// <summary>
        /// Besides the multiplex settings, this list holds Name, Comment and Length as independent
        /// of multiplexing.
        /// </summary>
        private static IList multiplexIndependentProperties = new string[]
            {
                // Standard
                "Name", "Comment", "Length",
                //Multiplex 
                "UseMultiplexing", "MultiplexIndex", "MultiplexArray", "MultiplexTags",
            };

        /// <summary>
        /// Holds the same ten archiving names as the archiving group in
        /// structureChildIndependentProperties; it is protected so derived classes can read it, and
        /// it is static but not readonly, so any code with access can replace the whole list.
        /// </summary>
        protected static IList loggingIndependentProperties = new string[]
            {
                // Archiving 
                "LoggingCycle", "AcquisitionMode", "ToleranceOption", "UpperValueOption", "UpperValueTag",
                "UpperValueConst", "LowerValueOption", "LowerValueTag", "LowerValueConst", "DataLog"
            };

        #region Hmi indexes

        #region DataTypes

        /// <summary>
        /// DataType <see cref="HashSet{InternalDataTypes}"/> with DWORD, TIMER, COUNTER
        /// </summary>
        private static readonly HashSet<InternalDataTypes> DataTypesForTimerAndUInt32 =
            new HashSet<InternalDataTypes>
            {
                InternalDataTypes.UInt32,
                InternalDataTypes.Counter,
                InternalDataTypes.Timer
            };


        /// <summary>
        /// DataType <see cref="HashSet{InternalDataTypes}"/> for Multiplex Index tags
        /// </summary>
        private static readonly HashSet<InternalDataTypes> DataTypesForMultiplexIndex =
            new HashSet<InternalDataTypes>
            {
                InternalDataTypes.SByte,
                InternalDataTypes.Int16,
                InternalDataTypes.Int32,
                InternalDataTypes.Int64,
                InternalDataTypes.Byte,
                InternalDataTypes.UInt16,
                InternalDataTypes.UInt32,
                InternalDataTypes.UInt64,
                InternalDataTypes.Dint,
                InternalDataTypes.Sint,
                InternalDataTypes.Word,
                InternalDataTypes.Counter,
                InternalDataTypes.Int,
                InternalDataTypes.Timer
            };
        #endregion


        #endregion
    }
}


// ReSharper restore CheckNamespace
