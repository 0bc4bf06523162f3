/*
 * Serves as the property proxy for a tag that is a member of a structure. It reports a fixed set
 * of child property names, decides per property whether that property is read-only, and picks
 * which member selector filters the property's tag references. It also relays events from the
 * structure entry object the tag points to. HookEvents, UnHookEvents and HandleObjectChanged share
 * the structureEntryEventsAttached flag so that handlers are added to the entry only once. When
 * the tag's StructureEntry property changes, the handlers move from the old entry to the new one,
 * and changes or renames raised by the entry are passed on to the tag.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	public class StructureChildProxyCore : ChildProxyCore
	{
		/// <summary>
		/// True only while HandleObjectChanged and HandleObjectRenamed are subscribed on the
		/// structure entry. It keeps HookEvents from subscribing twice and UnHookEvents from
		/// removing handlers that were never added.
		/// </summary>
		protected bool structureEntryEventsAttached;

		public StructureChildProxyCore(HmiTag hmiTag)
			: base(hmiTag)
		{
            // Nothing is subscribed yet; the first HookEvents call sets this flag.
            structureEntryEventsAttached = false;
        }

		public override string GetName(string tagName)
		{
			// The tagName argument is ignored, so every call returns the structure entry's name.
			return StructureEntryName;
		}

		protected override TagChildTypes TagChildType
		{
			get
			{
				return TagChildTypes.StructureChild;
			}
		}

		protected override IList ChildProperties
		{
			get
			{
				// Returns the shared static list below, so every instance reports the same names.
				return childProperties;
			}
		}

		protected override bool IsChildProperty(string propertyName)
		{
			// Matching uses the array's element equality and is therefore case-sensitive:
			// "comment" is not a child property, but "Comment" is.
			return childProperties.Contains(propertyName);
		}

		protected override void HookEvents()
		{
            // The base handlers are attached first. The structure entry handlers below are added
            // on top of them.
            base.HookEvents();

            // After creating structure members, the structure entry object reference may become null
            // in this case do not hook events in after stucture creation
			if (!structureEntryEventsAttached)
			{
                // When the entry cannot be resolved as an event source, the flag stays false and a
                // later HookEvents call tries again.
                IHmiObjectEvents tagCore = StructureEntryObject as IHmiObjectEvents;
                if (tagCore != null)
                {
                    tagCore.ObjectChangedEvent += HandleObjectChanged;
                    tagCore.ObjectRenamedEvent += HandleObjectRenamed;
                    structureEntryEventsAttached = true;
                }
            }
        }

		protected override void UnHookEvents()
		{
            base.UnHookEvents();
            // Skipping this when the flag is false avoids removing handlers that were never added.
            if (structureEntryEventsAttached)
            {
                IHmiObjectEvents tagCore = StructureEntryObject as IHmiObjectEvents;
                if (tagCore != null)
                {
                    tagCore.ObjectChangedEvent -= HandleObjectChanged;
                    tagCore.ObjectRenamedEvent -= HandleObjectRenamed;
                    // The flag is cleared only when the entry resolves. If it resolves to null,
                    // the flag stays true.
                    structureEntryEventsAttached = false;
                }
            }
        }

		protected override void HandleObjectChanged(object sender, ObjectChangedEventArgs args)
		{
			// The base handling runs for every sender before the structure-specific checks.
			base.HandleObjectChanged(sender, args);
			if(args != null && args.PropertyName != null)
			{
				String propName = args.PropertyName;
				if(sender == hmiTag)
				{
					if ("StructureEntry".Equals(propName))
					{
						// Handlers are moved to the new entry only if they were attached before,
						// so a proxy whose events are unhooked stays unhooked.
						bool wasAttached = structureEntryEventsAttached;
						if (wasAttached)
						{
							// The old entry is read through the field, which still refers to the
							// object the handlers were added to.
							IHmiObjectEvents oldEntry = structureEntryObject as IHmiObjectEvents;
							if (oldEntry != null)
							{
								oldEntry.ObjectChangedEvent -= HandleObjectChanged;
								oldEntry.ObjectRenamedEvent -= HandleObjectRenamed;
							}
							structureEntryEventsAttached = false;
						}
						// The field is cleared before StructureEntryObject is read again below to
						// attach to the new entry.
						structureEntryObject = null;
						if (wasAttached)
						{
							IHmiObjectEvents newEntry = StructureEntryObject as IHmiObjectEvents;
							if (newEntry != null)
							{
								newEntry.ObjectChangedEvent += HandleObjectChanged;
								newEntry.ObjectRenamedEvent += HandleObjectRenamed;
								structureEntryEventsAttached = true;
							}
						}
						// Returning here means a StructureEntry change on the tag is never
						// forwarded as a change of the referred object.
						return;
					}
				}
				else if(sender == StructureEntryObject)
				{
					// Changes raised by the structure entry are forwarded as a change of the
					// object the tag refers to, with 0 as the last argument.
					ReferredObjectChanged(sender as IHmiObject, args, 0);
				}
			}
		}

		protected override void HandleObjectRenamed(object sender, ObjectRenamedEventArgs args)
		{
			// The base handler is not called. Renames from any sender other than the structure
			// entry are ignored.
			if (sender is IHmiObject && sender == StructureEntryObject)
			{
				// The stored name is emptied before the tag's own rename handling runs with the
				// entry's old name.
				hmiTag.TagPersistObject.Name = String.Empty;
				hmiTag.BaseOnObjectRenamed(args.OldName);
			}
		}

		public override bool DoIsReadonly(string propertyName)
		{
			// A property that the base already marks read-only stays read-only. The cases below
			// can only make a writable property read-only or leave it writable.
			bool result = base.DoIsReadonly(propertyName);

			if(!result)
			{
                TagPersistObject.PropertyIndex index = TagPersistObject.PropertyNameToIndex(propertyName);
				// A negative index leaves the base result unchanged.
				if (0 <= index)
				{
					switch (index)
					{
                        case TagPersistObject.PropertyIndex.Comment:
							result = false;
							break;
                        case TagPersistObject.PropertyIndex.LinearScaling:
							{
								// With no data type the property is read-only. Otherwise the
								// internal type decides. && binds tighter than ||, so the test is
								// (Unsigned8..Float32 range) or DateTime or Char8 or WChar16. For
								// example, DateTime makes the inner test true, so the property is
								// writable.
								result = hmiTag.DataType.IsEmpty;
								if (!result)
								{
									IDataTypeInfoService info = DataTypeInfoService;
									if (null != info)
									{
                                        InternalDataTypes internalType = (InternalDataTypes)info.InternalDataType;
										// The range check depends on the numeric order of the
										// InternalDataTypes members: every member declared between
										// Unsigned8 and Float32 counts.
										result = !((InternalDataTypes.Unsigned8 <= internalType)
											&& (internalType <= InternalDataTypes.Float32)
                                            || (internalType == InternalDataTypes.DateTime)
                                            || (internalType == InternalDataTypes.Char8)
                                            || (internalType == InternalDataTypes.WChar16));
									}
									else
									{
										// Without a data type info service the type cannot be
										// checked, so the property is read-only.
										result = true;
									}
								}
							}
							break;
                        case TagPersistObject.PropertyIndex.ScalingASHigh:
                        case TagPersistObject.PropertyIndex.ScalingASLow:
                        case TagPersistObject.PropertyIndex.ScalingOSHigh:
                        case TagPersistObject.PropertyIndex.ScalingOSLow:
							{
								// The scaling bounds are also read-only while linear scaling is
								// off, even for a type that the check below would accept.
								result = hmiTag.DataType.IsEmpty || !hmiTag.LinearScaling;
								if (!result)
								{
									IDataTypeInfoService info = DataTypeInfoService;
									if (null != info)
									{
                                        InternalDataTypes internalType = (InternalDataTypes)info.InternalDataType;
										result = !((InternalDataTypes.Unsigned8 <= internalType)
											&& (internalType <= InternalDataTypes.Float32)
                                            || (internalType == InternalDataTypes.DateTime)
                                            || (internalType == InternalDataTypes.Char8)
                                            || (internalType == InternalDataTypes.WChar16));
									}
									else
									{
										result = true;
									}
								}
							}
							break;
                        case TagPersistObject.PropertyIndex.LimitHigh:
                        case TagPersistObject.PropertyIndex.LimitHighLow:
                        case TagPersistObject.PropertyIndex.LimitLow:
                        case TagPersistObject.PropertyIndex.LimitLowHigh:
							{
								// The four limits use the same data type test as LinearScaling,
								// but they do not depend on the scaling flag.
								result = hmiTag.DataType.IsEmpty;
								if (!result)
								{
									IDataTypeInfoService info = DataTypeInfoService;
									if (null != info)
									{
                                        InternalDataTypes internalType = (InternalDataTypes)info.InternalDataType;
										result = !((InternalDataTypes.Unsigned8 <= internalType)
											&& (internalType <= InternalDataTypes.Float32)
                                            || (internalType == InternalDataTypes.DateTime)
                                            || (internalType == InternalDataTypes.Char8)
                                            || (internalType == InternalDataTypes.WChar16));
									}
									else
									{
										result = true;
									}
								}
							}
							break;
                        case TagPersistObject.PropertyIndex.LimitLowMessageHandle:
							// Each message handle can be edited only while its matching limit
							// message flag is set.
							result = !hmiTag.LimitLowMessage;
							break;
                        case TagPersistObject.PropertyIndex.LimitLowHighMessageHandle:
							result = !hmiTag.LimitLowHighMessage;
							break;
                        case TagPersistObject.PropertyIndex.LimitHighLowMessageHandle:
							result = !hmiTag.LimitHighLowMessage;
							break;
                        case TagPersistObject.PropertyIndex.LimitHighMessageHandle:
							result = !hmiTag.LimitHighMessage;
							break;
                        case TagPersistObject.PropertyIndex.StartValue:
							{
								result = hmiTag.DataType.IsEmpty;
								if (!result)
								{
									IDataTypeInfoService info = DataTypeInfoService;
									if (null != info)
									{
                                        InternalDataTypes internalType = (InternalDataTypes)info.InternalDataType;
										// Start values use an explicit list of internal types
										// instead of the range test. Any type not listed, and a
										// missing info service, make the start value read-only.
										switch (internalType)
										{
                                            case InternalDataTypes.Int8:
                                            case InternalDataTypes.Int16:
                                            case InternalDataTypes.Int32:
                                            case InternalDataTypes.UInt8:
                                            case InternalDataTypes.UInt16:
                                            case InternalDataTypes.UInt32:
                                            case InternalDataTypes.Float32:
                                            case InternalDataTypes.Float64:
                                            case InternalDataTypes.BooleanTimer:
                                            case InternalDataTypes.GenericChannel:
                                            case InternalDataTypes.CString:
                                            case InternalDataTypes.CStringUtf8:
                                            case InternalDataTypes.DateTime:
                                            case InternalDataTypes.Char8:
                                            case InternalDataTypes.WChar16:
												result = false;
												break;
											default:
												result = true;
												break;
										}
									}
									else
									{
										result = true;
									}
								}
							}
							break;
                        case TagPersistObject.PropertyIndex.LimitLowMessage:
							// A limit message is read-only while its matching limit is empty.
							result = hmiTag.LimitLow.IsEmpty;
							break;
                        case TagPersistObject.PropertyIndex.LimitLowHighMessage:
							result = hmiTag.LimitLowHigh.IsEmpty;
							break;
                        case TagPersistObject.PropertyIndex.LimitHighLowMessage:
							result = hmiTag.LimitHighLow.IsEmpty;
							break;
                        case TagPersistObject.PropertyIndex.LimitHighMessage:
							result = hmiTag.LimitHigh.IsEmpty;
							break;
                        case TagPersistObject.PropertyIndex.Address:
							result = false;
							break;
						default:
							// Any other indexed property is writable only if it is one of
							// TagCore's logging-independent properties.
							result = !TagCore.loggingIndependentProperties.Contains(propertyName);
							break;
					}
				}
			}

			return result;
		}

		public override IHmiObjectMemberSelector DoAdditionalFilterEx(string propertyName, Type applicableType)
		{
			// Stays null for a negative index, because the base filter is not consulted in that
			// case.
			IHmiObjectMemberSelector result = null;

            TagPersistObject.PropertyIndex index = TagPersistObject.PropertyNameToIndex(propertyName);
			if (0 <= index)
			{
				switch (index)
				{
                    case TagPersistObject.PropertyIndex.LimitHigh:
                    case TagPersistObject.PropertyIndex.LimitHighLow:
                    case TagPersistObject.PropertyIndex.LimitLow:
                    case TagPersistObject.PropertyIndex.LimitLowHigh:
                    case TagPersistObject.PropertyIndex.LowerValueTag:
                    case TagPersistObject.PropertyIndex.UpperValueTag:
						// If any of these conditions fails, these properties get no selector at
						// all; the base filter is not used as a fallback.
						if (TypeResolver.IsTag(applicableType) 
							&& (null != DataTypeInfoService)
							&& (null != hmiTag.Manager))
						{
							// The selector is built from the tag's internal data type, with null
							// as the second argument, to narrow which tags can be chosen for a
							// limit or value reference.
							result = ((IHmiTagManager)hmiTag.Manager).BuildDataTypeSelector((InternalDataTypes)DataTypeInfoService.InternalDataType, null);
						}
						break;
					default:
						result = base.DoAdditionalFilterEx(propertyName, applicableType);
						break;
				}
			}

			return result;
		}
		/// <summary>
		/// Exact names of the properties this proxy handles for a structure member, shared by all
		/// instances. IsChildProperty and ChildProperties both read this list, so a name missing
		/// here is not treated as a child property.
		/// </summary>
		private static IList childProperties = new string[]
												   {
                                                       "Address",
                                                       "Symbol",
                                                       "ConnectableSymbol",
                                                       "ArrayCount",
                                                       "Connection",
                                                       "DataType",
                                                       "Length",
                                                       "SortIndex",
                                                       "StructureEntry",
                                                       "Comment",
                                                       "ChildCount",
                                                       "ModifiedProperties",
                                                       "StartValue",
                                                       "LimitLow",
                                                       "LimitLowHigh",
                                                       "LimitHighLow",
                                                       "LimitHigh",
                                                       "LimitLowMessage",
                                                       "LimitLowHighMessage",
                                                       "LimitHighLowMessage",
                                                       "LimitHighMessage",
                                                       "LimitLowMessageHandle",
                                                       "LimitLowHighMessageHandle",
                                                       "LimitHighLowMessageHandle",
                                                       "LimitHighMessageHandle",
                                                       "LinearScaling",
                                                       "ScalingOSLow",
                                                       "ScalingOSHigh",
                                                       "ScalingASLow",
                                                       "ScalingASHigh",
                                                       "LoggingCycle",
                                                       "AcquisitionMode",
                                                       "ToleranceOption",
                                                       "UpperValueOption",
                                                       "UpperValueTag",
                                                       "UpperValueConst",
                                                       "LowerValueOption",
                                                       "LowerValueTag",
                                                       "LowerValueConst",
                                                       "DataLog",
                                                       "JobNumber",
                                                       "UseMultiplexing"
                                                   };
	}
}
