using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	#region interface ISizeX
	/// <summary>
	/// Represents a method to completely cover interface IHmiText and IHmiImage of ISize.
	/// Only in those cases the dynamic sizing can be performed on other interfaces.
	/// </summary>
	public interface ISizeX
	{
		/// <summary>
		/// Gets the maximum Size a object can get.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <returns>The Size.</returns>
		Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle);

		/// <summary>
		/// Gets the currently needed Size to completely show the text for the current language.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <returns>The current Size.</returns>
		Size CurrentSize(Graphics graphics, HmiObjectHandle hmiFontHandle);

		/// <summary>
		/// Gets the currently needed Size to completely show the text for the specified language, even when this
		/// one is different from the current language.
		/// </summary>
		/// <param name="languageName">The name of the language.</param>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <returns>The Size.</returns>
		Size GetSize(string languageName, Graphics graphics, HmiObjectHandle hmiFontHandle);

		/// <summary>
		/// Gets the maximum Size a object can get.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <param name="bWindowsCE">flag indicating if the WCE simplified layout should be used
		/// for size calculation.
		/// </param>
		/// <returns>The Size.</returns>
		Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool bWindowsCE);

		/// <summary>
		/// Gets the maximum Size a object can get.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <param name="bWindowsCE">flag indicating if the WCE simplified layout should be used
		/// for size calculation.
		/// </param>
		/// <param name="bMultiline">True if the text is multiline, otherwise False.</param>
		/// <returns>The Size.</returns>
		Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool bWindowsCE, bool bMultiline);
	}
	#endregion

	/// <summary>
	/// Represents the range for a text entry. The range may be set automatically, if the text entry has been created in
	/// a fixed range list.
	/// </summary>
	public class HmiTextImageRange : HmiObject, IHmiTextImageRange, ISize, IDisplayName, ISizeX, IListRangeParent, IComparable
	{
		// Content
		protected Range rangeValue;
		[UtahReference()]
		protected IHmiObject entry;
		protected HmiObjectHandle entryHandle;

		// no serialization and no copying or sizing necessary
		[NonSerialized]
		[UtahIgnore()]
		private IHmiObjects textManager;

		// Serialize is never done
		[NonSerialized]
		[UtahIgnore()]
		[NoCompare()]
		private IHmiTextImageList listParent;

		/// <summary>
		/// Initializes a new instance of the HmiTextImageRange class.
		/// </summary>
		public HmiTextImageRange()
		{
			this.rangeValue = Range.Empty;
		}

		#region HmiObject overrides
		/// <summary>
		/// Called to do prototype initialization.
		/// </summary>
		protected override void DoCreatePrototype()
		{
			this.Name = this.SubType.Name;
		}

		/// <summary>
		/// Called to do initialization.
		/// </summary>
		protected override void DoCreate()
		{
			this.Name = string.Empty;
		}

		/// <summary>
		/// Copies uncloneable/unassignable properties from source.
		/// </summary>
		/// <remarks>
		/// Cloning or copying:
		/// The cloned child objects will be copied to a collection in the object manager which
		/// holds all copied objects. After completion of the clone operation the copyied children
		/// will be assigned to the cloned object so after this call this object will have the children
		/// which are the result of the clone operation
		///
		/// Example:
		/// I clone a mask and a new text which is inserted. If i clone the mask, textmanager receives a
		/// call to CopyObject with the old mask handle and the cloned leaf node which has been inserted
		/// The source collection will contain the clones of these two objects while the owning object holds
		/// the old objects.
		/// Other example:
		/// A mask has been cloned and has a child text which is not inserted but cloned. In this case only
		/// the child of the owning object will be cloned (and notified that it is a child of a clone)
		///
		/// But this method is also called with resolved default states, which must be processed too.
		/// </remarks>
		/// <param name="source">The object to copy from.</param>
		/// <param name="initData">The initialization data.</param>
		/// <param name="copier">copy status object, null if actually copying from DIA</param>
		public override void CopyProperties(IHmiObject source, IDictionary initData, ICopier copier)
		{
			base.CopyProperties(source, initData, copier);
			// Ranges are assigned only when a prototype is instantiated outside a project import,
			// or when this object is the root of a copy operation; other copies keep the range the
			// base copy gave them.
			if ((!Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectConstants.IsImportProject(this.Context) && ((IHmiObjectState)source).Prototype) ||
				(null != copier && CopyTypes.None != copier.CopyType &&
				copier.IsRootObject(source.Handle) ) ) // object being cloned or copied
			{
				// A range can only be made unique against its siblings when the object already
				// hangs below a list; a standalone object takes the source range in the else
				// branch below.
				if (this.Parent != HmiObjectHandle.Empty)
				{
					HmiTextImageList listParent = this.Parent.GetHmiObject(this.ManagerHost) as HmiTextImageList;
					if (null != listParent)
					{
						#region Determine a new range and set RangeValue
						if ((source is IHmiTextImageRange) && (null != copier))
						{
							// For Clone and Copy the source range is taken over as is, even if it
							// overlaps siblings; any other copy type gets a freshly computed
							// range.
							if (CopyTypes.Clone == copier.CopyType || CopyTypes.Copy == copier.CopyType)
							{
								#region No need to consider the list range
								RangeTypeId rangeType=((IHmiTextImageRange)source).RangeValue.RangeType;
								int from=((IHmiTextImageRange)source).RangeValue.From;
								int to=((IHmiTextImageRange)source).RangeValue.To;
								// A copied Default entry takes the Default role, so the other
								// entries of the list lose it first and the list keeps at most one
								// default.
								if (RangeTypeId.Default == ((IHmiTextImageRange)source).RangeValue.RangeType)
								{
									EnforceNoDefaultRanges();
								}
								rangeValue=new Range(this, rangeType, from, to);
								// The list is told of the new range here so that its bookkeeping
								// of ranges matches the entries.
								listParent.OneRangeAdded(this, rangeValue);
								#endregion
							}
							else
							{
								if (ListRange.Dynamic == listParent.ListRange)
								{
									#region new entry has been generated dynamically

									#region determine the range by searching the largest range
									// With no existing entry the values -1/-1 make the new range
									// (0,0): width |−1−(−1)| = 0, start −1+1 = 0.
									int currentFrom=-1;
									int currentTo=-1;
									IHmiTextImageRange largestRange = listParent.GetLargestRange(this.Id);
									if (null !=largestRange)
									{
										currentFrom = largestRange.RangeValue.From;
										currentTo = largestRange.RangeValue.To;
									}
									// The sum is done in long so that currentTo + 1 cannot
									// overflow when currentTo is int.MaxValue.
									if (currentTo + 1L < int.MaxValue)
									{
										// get new entry inserted
										long newEntryinserted=Math.Abs((long)(currentTo-currentFrom));
										// Clamp so the upper bound ends exactly at int.MaxValue,
										// e.g. currentTo = int.MaxValue−3 with width 5 gives width
										// 2 and the range (int.MaxValue−2, int.MaxValue).
										if (currentTo + newEntryinserted + 1 > int.MaxValue)
										{
											newEntryinserted = int.MaxValue-currentTo-1;
										}
										rangeValue = new Range(this, RangeTypeId.Range, (int) (currentTo + 1), (int) (currentTo + 1 + newEntryinserted));
									}
									else
									{
										// We've hit the upper limit : int.MaxValue
										// as range boundary is int.MaxValue
										rangeValue=new Range(this, RangeTypeId.Range, int.MaxValue, int.MaxValue);
										listParent.OneRangeAdded(this, rangeValue);
									}
									#endregion
									#endregion
								}
								else
								{
									#region list range is fixed or free
									//
									// This needs a community effort to be solved. First there are two oppinions how the range should be created.
									//
									// a) The ranges should be created as small as possible, but not overlap and fill up the empty spaces
									// in from-to-order. This means, when the first entry has been created the range value is (0, 0), when the second
									// one is created it is (1,1) etc.
									//
									// b) The ranges should be created in order as they exist and not overlap with each other. When the first entry
									// is created, the range values is (0,1), when the second one is created it is (2,3). This means that it is not
									// predictable what the range values will be as soon the entries will be added in another manner as before.
									//
									// Currently the a)-approach is implemented which preferes a simple implementation over a convenient use.
									//
									SortedList uniqueRanges = new SortedList();
									// Only entries of type Range are collected here; they are the
									// fallback when the combined set of all ranges leaves no free
									// value.
									SortedList originalRanges = new SortedList();
									// Existing Default entries are kept apart to decide whether
									// this entry may become the default when no value is free.
									SortedList defaultRanges = new SortedList();
									IList concoctedList;
									RangeTypeId concoctedRangeType;
									bool bConcoctedNoOverlap;
									int concoctedRange;
									foreach (HmiObjectHandle listEntryHandle in listParent.ListEntries)
									{
										IHmiObject entry = listEntryHandle.GetHmiObject(this.Manager);
										if (null != entry)
										{
											HmiTextImageRange currentRange = entry.BaseHmiObject as HmiTextImageRange;
											// skip the current range
											if ((null != currentRange) && (null != currentRange.RangeValue) && (currentRange != this))
											{
												// Subtracting int.MinValue maps the int range onto
												// uint without sign, e.g. int.MinValue becomes 0 and
												// 0 becomes 2147483648, so the zero-padded keys sort
												// as text in the same order as the numbers.
												int shiftValue = int.MinValue;
												// int.MinValue is a valid value available for range values, so we cannot
												// use int.MinValue to check if sorting keys are already being used. As a
												// workaround we add the value by Int32.MinValue - this way we will have a
												// continous sorting sequence from from LOWER ( range(Int32.MinValue
												// .. . .. Int32.MaxValue)) to UPPER ( range(0 .. 0)). The residuel issues: now
												// we cannot have more than 4 giga entries and we have to remove the Int32.MinValue
												// while sorting the typed list.
												// sort old ones
												string sortKey = string.Format("{0:000000000000},{1:000000000000}",
													(uint)(currentRange.RangeValue.From - shiftValue),
													(uint)(currentRange.RangeValue.To - shiftValue));
												// Entries with the same From/To share one key; only
												// the first one is kept, so duplicates do not hide a
												// gap.
												if (false == uniqueRanges.Contains(sortKey))
												{
													// put then into the list for sorting
													uniqueRanges.Add(sortKey, currentRange.RangeValue);
												}
												if (RangeTypeId.Default == currentRange.RangeValue.RangeType)
												{
													if (false == defaultRanges.Contains(sortKey))
													{
														defaultRanges.Add(sortKey, currentRange.RangeValue);
													}
												}
												else if ((RangeTypeId.Range == currentRange.RangeValue.RangeType) &&
													(false == originalRanges.Contains(sortKey)))
												{
													originalRanges.Add(sortKey, currentRange.RangeValue);
												}
											}
										}
									}
									concoctedList = uniqueRanges.GetValueList();
									concoctedRangeType = RangeTypeId.Range;
									bConcoctedNoOverlap = false;
									// Finds the lowest free value at or above 0 among all existing
									// ranges.
									concoctedRange = ConcoctRangeValue(concoctedList);
									// A Free list allows only the values 0 and 1 and a Fixed list
									// only 0 to 31, the same limits that CheckRangeCandidate
									// enforces; a value above them means that list is full.
									if ((ListRange.Free == listParent.ListRange && 1 < concoctedRange) ||
										(ListRange.Fixed == listParent.ListRange && 31 < concoctedRange) )
									{
										// When the full set is exhausted, the lowest gap is
										// searched again ignoring Default entries, since their
										// From/To do not count as occupied.
										concoctedList = originalRanges.GetValueList();
										if (null != concoctedList)
										{
											concoctedRange = ConcoctRangeValue(concoctedList);
											if ((ListRange.Free == listParent.ListRange && 1 < concoctedRange) ||
												(ListRange.Fixed == listParent.ListRange && 31 < concoctedRange))
											{
												// No valid value is left, so 0 is used and may
												// overlap, unless the list allows Default and has no
												// default entry yet, in which case this entry
												// becomes the default.
												concoctedRange = 0;
												RangeTypeId[] allowedRangeTypes = listParent.GetAllowedRangeTypes();
												bool bDefaultAllowed = true;
												// A null list of allowed types is treated as
												// allowing Default.
												if (null != allowedRangeTypes)
												{
													bDefaultAllowed = false;
													foreach (RangeTypeId rangeType in allowedRangeTypes)
													{
														if (RangeTypeId.Default == rangeType)
														{
															bDefaultAllowed = true;
															break;
														}
													}
												}

												if (bDefaultAllowed == true)
												{
													concoctedList = defaultRanges.GetValueList();
													if ((null == concoctedList) || (0 == concoctedList.Count))
													{
														concoctedRangeType = RangeTypeId.Default;
														bConcoctedNoOverlap = true;
													}
												}
											}
											else
											{
												bConcoctedNoOverlap = true;
											}
										}
									}
									else
									{
										bConcoctedNoOverlap = true;
									}
									// When the new value may overlap an existing one, the list is
									// told to reset its overlap marking before the range is set.
									if (!bConcoctedNoOverlap)
									{
										listParent.ResetOverlappingRanges();
									}
									// Fixed and Free lists only hold single values, so From and To
									// are the same.
									rangeValue = new Range(this, concoctedRangeType, concoctedRange, concoctedRange);
									#endregion
								}
							}
						}
						else
						{
							// Same as the dynamic branch above, used when the object is newly
							// created rather than copied.
							if (ListRange.Dynamic == listParent.ListRange)
							{
								#region determine the range by searching the largest range
								int currentFrom=-1;
								int currentTo=-1;
								IHmiTextImageRange largestRange = listParent.GetLargestRange(this.Id);
								if (null !=largestRange)
								{
									currentFrom = largestRange.RangeValue.From;
									currentTo = largestRange.RangeValue.To;
								}
								if (currentTo + 1L < int.MaxValue)
								{
									// get new entry inserted
									long newEntryinserted=Math.Abs((long)(currentTo-currentFrom));
									if (currentTo + newEntryinserted + 1 > int.MaxValue)
									{
										newEntryinserted = int.MaxValue-currentTo-1;
									}
									rangeValue = new Range(this, RangeTypeId.Range, (int) (currentTo + 1), (int) (currentTo + 1 + newEntryinserted));
								}
								else
								{
									// We've hit the upper limit : int.MaxValue
									// as range boundary is int.MaxValue
									rangeValue=new Range(this, RangeTypeId.Range, int.MaxValue, int.MaxValue);
									listParent.OneRangeAdded(this, rangeValue);
								}
								#endregion
							}
							else
							{
								#region icreate
								// Same search for the lowest free single value as in the copy
								// branch above, used for newly created entries of Fixed and Free
								// lists.
								SortedList uniqueRanges = new SortedList();
								SortedList originalRanges = new SortedList();
								SortedList defaultRanges = new SortedList();
								foreach (HmiObjectHandle listEntryHandle in listParent.ListEntries)
								{
									IHmiObject entry = listEntryHandle.GetHmiObject(this.Manager);
									if (null != entry)
									{
										HmiTextImageRange currentRange = entry.BaseHmiObject as HmiTextImageRange;
										// skip the current range
										if ((null != currentRange) && (null != currentRange.RangeValue) && (currentRange != this))
										{
											int shiftValue = int.MinValue;
											// int.MinValue is a valid value available for range values, so we cannot
											// use int.MinValue to check if sorting keys are already being used. As a
											// workaround we add the value by Int32.MinValue - this way we will have a
											// continous sorting sequence from from LOWER ( range(Int32.MinValue
											// .. . .. Int32.MaxValue)) to UPPER ( range(0 .. 0)). The residuel issues: now
											// we cannot have more than 4 giga entries and we have to remove the Int32.MinValue
											// while sorting the typed list.
											// sort old ones
											string sortKey = string.Format("{0:000000000000},{1:000000000000}",
												(uint)(currentRange.RangeValue.From - shiftValue),
												(uint)(currentRange.RangeValue.To - shiftValue));
											if (false == uniqueRanges.Contains(sortKey))
											{
												// put then into the list for sorting
												uniqueRanges.Add(sortKey, currentRange.RangeValue);
											}
											if (RangeTypeId.Default == currentRange.RangeValue.RangeType)
											{
												if (false == defaultRanges.Contains(sortKey))
												{
													defaultRanges.Add(sortKey, currentRange.RangeValue);
												}
											}
											else if (currentRange.RangeValue.RangeType == RangeTypeId.Range &&
												(false == originalRanges.Contains(sortKey)))
											{
												originalRanges.Add(sortKey, currentRange.RangeValue);
											}
										}
									}
								}
								IList concoctedList = uniqueRanges.GetValueList();
								RangeTypeId concoctedRangeType = RangeTypeId.Range;
								bool bConcoctedNoOverlap = false;
								int concoctedRange = ConcoctRangeValue(concoctedList);
								// Free lists allow only 0 and 1, Fixed lists only 0 to 31; a
								// result above that means the range set is full.
								if ((ListRange.Free == listParent.ListRange && 1 < concoctedRange) ||
									(ListRange.Fixed == listParent.ListRange && 31 < concoctedRange))
								{
									concoctedList = originalRanges.GetValueList();
									if (null != concoctedList)
									{
										concoctedRange = ConcoctRangeValue(concoctedList);
										if ((ListRange.Free == listParent.ListRange && 1 < concoctedRange) ||
											(ListRange.Fixed == listParent.ListRange && 31 < concoctedRange))
										{
											bConcoctedNoOverlap = false;
											// No value is free: 0 is taken, and the entry becomes
											// the default only if Default is allowed and no
											// default exists yet.
											concoctedRange = 0;
											bool defaultAllowed = true;
											RangeTypeId[] rangeTypes = listParent.GetAllowedRangeTypes();
											if (null != rangeTypes)
											{
												defaultAllowed = false;
												foreach (RangeTypeId originalType in rangeTypes)
												{
													if (RangeTypeId.Default == originalType)
													{
														defaultAllowed = true;
														break;
													}
												}
											}
											if (defaultAllowed == true)
											{
												concoctedList = defaultRanges.GetValueList();
												if ((null == concoctedList) || (0 == concoctedList.Count))
												{
													concoctedRangeType = RangeTypeId.Default;
													bConcoctedNoOverlap = true;
												}
											}
										}
										else
										{
											bConcoctedNoOverlap = true;
										}
									}
								}
								else
								{
									bConcoctedNoOverlap = true;
								}
								if (!bConcoctedNoOverlap)
								{
									listParent.ResetOverlappingRanges();
								}
								rangeValue = new Range(this, concoctedRangeType, concoctedRange, concoctedRange);
								#endregion
							}
						}
						#endregion
						// Entries of text lists need their own text object; it is created only if
						// the copy did not already bring an entry handle.
						if ((ListType.Text == listParent.ListType) && (HmiObjectHandle.Empty == this.entryHandle))
						{
							this.entryHandle = this.CreateTextObject();
						}
					}
				}
				else
				{
					HmiTextImageRange textImageRange = source as HmiTextImageRange;
					if (null != textImageRange)
					{
						IRange textImageRangeValue = textImageRange.RangeValue;
						if (null != textImageRangeValue)
						{
							// We did clone a standalone object. Generate a new range
							this.rangeValue = new Range(this, RangeTypeId.Range, textImageRangeValue.From, textImageRangeValue.To);
						}
					}
				}
			}
			// Runs for every path so the range, also one set by the base copy, reports its changes
			// to this object.
			rangeValue.SetParent(this);
		}

		/// <summary>
		/// Called to notify about the undeletion of the object.
		/// This could be result of a paste and undo operation.
		/// </summary>
		/// <param name="root">Indicates if this is the root of the undeletion operation.</param>
		protected override void OnObjectUnDeleted(bool root)
		{
			base.OnObjectUnDeleted(root);

			HmiTextImageList listParent = this.Parent.GetHmiObject(this.ManagerHost) as HmiTextImageList;
			if (null != listParent)
			{
				// After an undelete the list must register the range again, since the entry
				// rejoins the list's range bookkeeping.
				listParent.OneRangeAdded(this, this.RangeValue);
			}
		}

		/// <summary>
		/// Set the current range state. Calling this will put range into the List again
		/// </summary>
		/// <param name="newState">The new state.</param>
		/// <param name="copier">copy status object, null if actually not copying from DIA</param>
		/// <param name="fireStateHasChanged">Specifies if StateHasChanged shall be fired. </param>
		/// <param name="updateBackRefs">Specifies if the backReferences shall be updated. </param>
		/// <param name="calledFromReplace">Specifies if the method is called from within Replace. </param>
		/// <returns>The complete current state before the new state has been applied.</returns>
		protected override IDictionary SetCurrentState(IDictionary newState, ICopier copier, bool fireStateHasChanged, bool updateBackRefs, bool calledFromReplace)
		{
			// Call base to set copyed properties
			IDictionary oldValue = base.SetCurrentState(newState, copier, fireStateHasChanged, updateBackRefs, calledFromReplace);

			// Put is back into the list
			this.Parent.GetHmiObject(this.Context).ForwardReferences.Add (this.Handle);

			// The object is put back into the parent's forward references so the list contains it
			// again after a state restore.
			return oldValue;
		}

		/// <summary>
		/// This actually adds a new range into the free space or appends it to the sorted range
		/// list.
		/// </summary>
		/// <remarks>
		/// This internal method is called by the entries of a NON-Dynamic list
		/// to generate a range value when the entry is being newly created
		/// </remarks>
		/// <param name="sortedRanges">The sorted ranges.</param>
		/// <returns>The new range value.</returns>
		private int ConcoctRangeValue(IList sortedRanges)
		{
			// Searching starts at 0, so negative values are never produced for Fixed or Free
			// lists.
			int beginning = 0;
			bool free = false;
			// An empty list or a first range above 0 leaves 0 free, e.g. a sole range (5,5) gives
			// 0.
			if (0 == sortedRanges.Count || beginning < ((IRange)sortedRanges[0]).From)
			{
				free = true;
			}
			else
			{
				// The list must be sorted by From; each range that starts at or below the running
				// value pushes it past its end.
				beginning = ((IRange)sortedRanges[sortedRanges.Count-1]).To + 1;
				foreach (IRange range in sortedRanges)
				{
					// Example: (0,0),(1,1),(3,3) moves the value to 1, then 2, then stops at (3,3)
					// because 3 > 2, so 2 is returned.
					if (range.From <= beginning)
					{
						beginning = range.To + 1;
						continue;
					}
					// good: beginning < range.From
					free = true;
					break;
				}
			}
			if (free==false && sortedRanges.Count > 0)
			{
				// Without a gap the value after the last range is returned, e.g. (0,0),(1,1) gives
				// 2.
				beginning = ((IRange)sortedRanges[sortedRanges.Count-1]).To+1;
			}
			return beginning;
		}

		/// <summary>
		/// Gets the data type of the entry used in the target
		/// </summary>
		/// <returns>Type, 0 if the containing list is not a text list, otherwise 1</returns>
		public override object GetData()
		{
			HmiTextImageList List = this.Parent.GetHmiBaseObject(this.ManagerHost) as HmiTextImageList;
			// A missing parent counts as a text list and returns 1.
			if (((null != List) && (ListType.Text != List.ListType)))
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}

		/// <summary>
		/// Special comparison for a text image range entry.
		/// </summary>
		/// <param name="hmiObject">The object to compare with.</param>
		/// <returns>Boolean value indictating whether the two objects are equal or not.</returns>
		protected override bool DoCompareAttributes(IHmiObject hmiObject)
		{
			// Equality means same range and, for equal ranges, same entry content, as decided by
			// CompareTo.
			return (hmiObject is HmiTextImageRange && this.CompareTo((HmiTextImageRange)hmiObject) == 0);
		}

		#endregion

		/// <summary>
		/// Gets or sets the range.
		/// </summary>
		[Category("(General)")]
		[Description("The range for the list entry."),
		Editor(typeof(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIRangeEditor), typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(RangeTypeConverter))]
		public IRange RangeValue
		{
			get {return this.rangeValue;}
			set {
				// Only a real change touches the range, so setting the same value raises no change
				// notification.
				if (value.RangeType != this.rangeValue.RangeType || value.From != this.rangeValue.From || value.To != this.rangeValue.To)
				{
					if (RangeTypeId.Default == value.RangeType)
					{
						// At most one entry per list may be the default; other defaults are turned
						// into plain ranges before this one takes the role.
						EnforceNoDefaultRanges();
					}
					// The range object is changed in place; the change comes back through
					// OnRangeChanged, which notifies the list.
					this.rangeValue.SetRange(value.RangeType, value.From, value.To);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the range defines the default value of its containing list.
		/// </summary>
		[Category("(General)")]
		[Description("The default range type of the entry.")]
		[Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIBooleanCheckBoxEditor, Startup",typeof(System.Drawing.Design.UITypeEditor))]
		public bool Default
		{
			get
			{
				return (RangeTypeId.Default == this.rangeValue.RangeType);
			}
			set
			{
				// Default cannot be changed in Free lists, see DoIsReadonly.
				if (!this.DoIsReadonly("Default"))
				{
					if (value)
					{
						// There must be only one default
						EnforceNoDefaultRanges();
						this.rangeValue.RangeType = RangeTypeId.Default;
					}
					else
					{
						this.rangeValue.RangeType = RangeTypeId.Range;
					}
				}
			}
		}

		/// <summary>
		/// Removes default range in other entries of the owning list.
		/// </summary>
		private void EnforceNoDefaultRanges()
		{
			if (this.Parent != HmiObjectHandle.Empty)
			{
				HmiTextImageList listParent = this.Parent.GetHmiObject(this.ManagerHost) as HmiTextImageList;
				if (null != listParent)
				{
					IList defaultRanges = listParent.GetTypedListEntries(RangeTypeId.Default);
					if (null != defaultRanges)
					{
						// The entries are copied first because changing their range type can
						// change the typed list being walked.
						ArrayList defaultRangeHandles=new ArrayList(defaultRanges);
						foreach (HmiObjectHandle handle in defaultRangeHandles)
						{
							IHmiObject hmiDefaultRange = handle.GetHmiObject(this.Manager);
							if (null != hmiDefaultRange)
							{
								HmiTextImageRange defaultRange = hmiDefaultRange.BaseHmiObject as HmiTextImageRange;
								// This entry is skipped so it can keep or take the Default type.
								if (null != defaultRange && defaultRange.Id != this.Id && defaultRange.RangeValue != null)
								{
									defaultRange.RangeValue.RangeType = RangeTypeId.Range;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This method checks if a property is available in the current context.
		/// </summary>
		/// <param name="propertyName">The name of the property. The name is expected to be verified.</param>
		/// <returns>flag indicating whether the property is available in the current context.</returns>
		protected override bool DoIsReadonly(string propertyName)
		{
			bool isReadonly = base.DoIsReadonly(propertyName);
			if ((false == isReadonly) && (string.Empty != propertyName))
			{
				if ("Default" == propertyName)
				{
					// Free lists do not allow a default entry, matching CheckRangeCandidate.
					isReadonly = (ListRange.Free == this.ListRange);
				}
			}
			return isReadonly;
		}

		#region properties returning a single value
		/// <summary>
		/// Gets or sets the entry.
		/// </summary>
		[NotScan()]
		public IHmiObject Entry
		{
			get
			{
				// The entry is resolved from its handle lazily and cached; the EntryHandle setter
				// clears the cache.
				if ((null == this.entry) && (this.entryHandle != HmiObjectHandle.Empty))
				{
					this.entry=this.entryHandle.GetHmiObject(this.Context);
				}
				return this.entry;
			}
			set
			{
				this.entry=null;
				if (null != value)
				{
					this.EntryHandle = value.Handle;
				}
				else
				{
					this.EntryHandle =HmiObjectHandle.Empty;
				}
			}
		}
		#endregion

		#region IDisplayName Members

		/// <summary>
		/// Get non-DIA displayable name in the form {listname-Entryname}
		/// </summary>
		/// <param name="name">The name of the entry.</param>
		/// <returns>The display name.</returns>
		public string GetDisplayName(string name)
		{
			string displayName = name;
			HmiTextImageList listParent = this.ListParent as HmiTextImageList;
			if (null != listParent)
			{
				// Without a parent list the plain name is returned.
				displayName = listParent.Name + " - " + displayName;
			}
			return displayName;
		}

		#endregion
		#region properties returning no value
		/// <summary>
		/// Gets or sets the object handle to the text object or text image using this range.
		/// </summary>
		public virtual HmiObjectHandle EntryHandle
		{
			get {return this.entryHandle;}
			set
			{
				if (value != this.entryHandle)
				{
					HmiTextImageList listParent = this.ListParent as HmiTextImageList;
					// The handle must match the list type: text objects for text lists, images for
					// image lists; with no parent list either is accepted. Other handles are
					// silently ignored.
					if (value == HmiObjectHandle.Empty ||
						( (null == listParent || ListType.Text == listParent.ListType) &&
						TypeResolver.TextObject == value.HmiType ) ||
						( (null == listParent || ListType.Image == listParent.ListType) &&
						TypeResolver.TextImage == value.HmiType ) )
					{
						// The item type and the handle type must correspond
						try
						{
							this.PrepareModification();
							// Remove the reference before creating the new one, because the backreference might result in an R/O property
							HmiObjectHandle oldEntryHandle = this.entryHandle;
							// The reference is moved before the old text is deleted, because the
							// back reference could make a property read-only.
							this.entryHandle.SetReference(this, value);
							if (TypeResolver.TextObject == oldEntryHandle.HmiType)
							{
								IHmiObject oldHmiBaseObject = oldEntryHandle.GetHmiBaseObject(Context);
								// A text object is deleted only if this entry owns it as parent;
								// shared images and foreign texts are kept.
								if ((null != oldHmiBaseObject) && (oldHmiBaseObject.Parent == Handle))
								{
									oldHmiBaseObject.Delete();
								}
							}
							this.OnObjectChanged("EntryHandle", oldEntryHandle);
						}
						finally
						{
							// The cached entry is cleared even if the change fails, so Entry
							// resolves the handle again.
							this.entry=null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes an object to the xml file.
		/// </summary>
		/// <param name="xmlTextWriter">XML file.</param>
		/// <param name="imagePath">Image path.</param>
		public void WriteXml(System.Xml.XmlTextWriter xmlTextWriter, string imagePath)
		{
			// write object data
			xmlTextWriter.WriteStartElement("HmiTextImageRange");
			xmlTextWriter.WriteAttributeString("RangeValue", this.RangeValue.ToString());

			// write data for not null handle
			if (this.EntryHandle != HmiObjectHandle.Empty && this is HmiTextRange)
			{
				FormattedTextXmlReader reader=null;
				try
				{
					// Text entries export their plain text; formatted text that fails to parse is
					// exported as an empty attribute.
					reader=new FormattedTextXmlReader(((IBaseText)(IHmiText)this.Entry).Text);
					xmlTextWriter.WriteAttributeString("EntryHandle", reader.GetPlainText(this.Context));
				}
				catch (System.Xml.XmlException)
				{
					xmlTextWriter.WriteAttributeString("EntryHandle", "");
				}
				finally
				{
					if (null != reader)
					{
						reader.Close();
					}
				}
			}
			else if (this is HmiImageRange)
			{
				// In case of an image we have to export it into the image path
				// for every exported image we set the specific file name
				xmlTextWriter.WriteAttributeString("EntryHandle", this.EntryHandle.Id.ToString());

				IHmiImage hmiImage = this.Entry as IHmiImage;
				if (null != hmiImage)
				{
					xmlTextWriter.WriteAttributeString("Name", hmiImage.Name);
					System.Drawing.Image image=hmiImage.Image;
					// Save images as vector image we have to safe it as vecor image otherwise as png
					string extension = image is System.Drawing.Imaging.Metafile /*VectorImage*/ ? ".emf" : ".png" /*BitmapImage*/;
					// generate file path
					string imageFile=((ICachedObject) hmiImage).Id + extension;
					xmlTextWriter.WriteAttributeString("FileName" ,imageFile);
					xmlTextWriter.WriteAttributeString("ImageName" ,hmiImage.Name);

					// after that we write the image file into the image path
					string fileName=imagePath + "\\" + imageFile;
					// An existing file is not overwritten, so repeated exports into the same path
					// reuse the first file.
					if (!File.Exists(fileName))
					{
						using(FileStream imageStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None, 524288))
						{
							byte[] rgbBuff = MetafileUtils.ImageToByteArray(image, extension);
							imageStream.Write(rgbBuff,0,rgbBuff.Length);
						}
					}
				}
				else
				{
					// Else case for undefined entry
					string undefinedEntryString =
						new System.Resources.ResourceManager(typeof(TextImageRangeManager)).GetString("UndefinedText_For_EntryHandle_Of_HmiTextImageRange");
					xmlTextWriter.WriteAttributeString("Name", undefinedEntryString);
					xmlTextWriter.WriteAttributeString("FileName", string.Empty);
					xmlTextWriter.WriteAttributeString("ImageName", undefinedEntryString);
				}
			}

			xmlTextWriter.WriteEndElement();
		}
		#endregion

		/// <summary>
		/// Checks if the given property has a valid value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="raw">Specifies if the native type of the property is tested (raw = true) of the unchanged property is tested (r
		/// raw = false).</param>
		/// <param name="bReasonRequested">flag indicating if a reason shall be created or not.</param>
		/// <param name="invalidReason">The reason, if the value is invalid, otherwise null.</param>
		/// <returns>Returns True if the property has a valid value.</returns>
		protected override bool DoIsValid(string propertyName, bool raw, bool bReasonRequested, out MultiLanguageStringData invalidReason)
		{
			// default value
			invalidReason = null;

			// Base first. If the base returns false we have done
			bool valid = base.DoIsValid(propertyName, raw, bReasonRequested, out invalidReason);
			if (valid)
			{
				if (propertyName == "RangeValue")
				{
					// The stored range is checked as a whole, regardless of the raw flag.
					valid = rangeValue.IsRangeValid();
					if (!valid)
					{
						invalidReason = new MultiLanguageStringData("InvalidRange.InvalidReason", this.GetType());
					}
				}
				else if (propertyName == "EntryHandle")
				{
					valid = false;
					if (entryHandle != HmiObjectHandle.Empty)
					{
						if (entryHandle.HmiType == TypeResolver.TextObject &&
							null != this.ListParent &&
							ListType.Text == this.ListParent.ListType)
						{
							IBaseText boundTextObject = this.entryHandle.GetHmiObject(this.Context) as IBaseText;
							if (null != boundTextObject)
							{
								// check if the text fits into its maximum length
								int textLength = boundTextObject.MaxLength;
								int TextObjectLength = TextUtils.GetTextLength(boundTextObject.Text);
								if (textLength >= TextObjectLength)
								{
									valid = true;
								}
							}
						}
						else if ((entryHandle.HmiType == TypeResolver.TextImage) &&
							null != this.ListParent && ListType.Image == this.ListParent.ListType)
						{
							valid = true;
						}
					}

					// This is a required property
					if (false == valid)
					{
						invalidReason = new MultiLanguageStringData("EmptyEntry.InvalidReason", this.GetType());
					}
				}
			}
			return valid;
		}

		/// <summary>
		/// Checks if the given value is valid for the given property. The validation stops at the first invalid value and the
		/// reason why the value is invalid is returned.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="valueToValidate">The value to validate.</param>
		/// <param name="invalidReason">The reason, why the validation fails, otherwise null.</param>
		/// <param name="reason">The reason, for the validation.</param>
		/// <returns>False, if the value isn't valid, otherwise true.</returns>
		protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
		{
			// default value
			invalidReason = null;

			// Base first. If the base returns false we have done
			bool valid = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);
			if (valid)
			{
				if (propertyName == "RangeValue")
				{
					if (valueToValidate is IRange)
					{
						// A range object is checked against the current range only when OK is
						// pressed; while editing it passes.
						if ((reason & ValidationScenario.OnOK) != ValidationScenario.None)
						{
							valid = rangeValue.IsRangeValid();

							if (!valid)
							{
								invalidReason = new MultiLanguageStringData("InvalidRange.InvalidReason", this.GetType());
							}
						}
						else
						{
							valid = true;
						}
					}
					else if (valueToValidate is string)
					{
						// A string is valid exactly when it parses into a range candidate; parse
						// errors do not throw here.
						valid = (this.CreatesRangeCandidateFromString((string)valueToValidate, false) != null);
					}
				}
				else if (propertyName == "EntryHandle" && valueToValidate is HmiObjectHandle)
				{
					valid = false;
					if ((HmiObjectHandle)valueToValidate != HmiObjectHandle.Empty)
					{
						if (((HmiObjectHandle)valueToValidate).HmiType == TypeResolver.TextObject)
						{
							FormattedTextChecker ftc = new FormattedTextChecker(this.Context, Manager as IManager);
							// Text handles are checked for valid formatted text, which can set its
							// own reason.
							valid = ftc.IsFormattedTextValid(valueToValidate, true, out invalidReason, propertyName, this);
						}
						else if (((HmiObjectHandle)valueToValidate).HmiType == TypeResolver.TextImage)
						{
							valid = true;
						}
					}

					// This is a required property
					if (!valid && null == invalidReason)
					{
						invalidReason = new MultiLanguageStringData("EmptyEntry.InvalidReason", this.GetType());
					}
				}
			}
			return valid;
		}

		#region interface IHmiObject
		/// <summary>
		/// Gets an icon usage instance, an information what type of icon should be used.
		/// </summary>
		[NotScan()]
		public override Common.Base.InstanceIconUsages InstanceIconUsage
		{
			get
			{
				return ( Manager as IHmiObjectManagerResources ).InstanceIconUsage;
			}
		}

		/// <summary>
		/// Gets the icon for a given <see cref="InstanceIconUsages"/> and <see cref="IconTypes"/> .
		/// </summary>
		/// <param name="name">The name of the resource.</param>
		/// <returns>The icon belonging to the specifed <see cref="InstanceIconUsages"/> and <see cref="IconTypes"/>.</returns>
		public override Icon GetIcon(string name)
		{
			IHmiTextImageList listParent = this.ListParent;
			if (null != listParent)
			{
				System.Text.StringBuilder iconName = new System.Text.StringBuilder(name);
				iconName.Append("Icon_For_");
				iconName.Append(listParent.ListType.ToString());

				// Determine if an icon has been configured for the given enum value
				Icon icon = null;

				System.Resources.ResourceManager resMgr = this.ResourceManager;
				if (null != resMgr)
				{
					object isImageAndTextAllowed=null;
					try
					{
						isImageAndTextAllowed = resMgr.GetObject(iconName.ToString());
						if (isImageAndTextAllowed is Icon)
						{
							icon = isImageAndTextAllowed as Icon;
						}
					}
					catch (MissingManifestResourceException e)
					{
						ErrorService.AddMessage(this, OutputChannels.Debug, e);
					}
				}
				else
				{
					ErrorService.AddMessage(this, 0, MessageLevels.Warning,
						new MultiLanguageString("GetIcon(" + name + "): No resource manager available."));
				}

				if (null != icon)
				{
					return icon;
				}
			}
			// Without a list-specific icon the manager's icon is returned, or null without a
			// manager.
			if (null != manager)
			{
				return (manager as IHmiObjectManagerResources).GetIcon(name);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the a string for info tips or node names.
		/// </summary>
		/// <returns>A string for info tips or node names.</returns>
		public override string GetInfoText()
		{
			string textToReturn = string.Empty;
			if (this.entryHandle != HmiObjectHandle.Empty)
			{
				IHmiTextImageList listParent = this.ListParent;
				if (null != listParent)
				{
					if (ListType.Text == listParent.ListType)
					{
						IHmiText text = this.entryHandle.GetHmiObject(this.Context) as IHmiText;
						if (null != text)
						{
							textToReturn = text.Text;
						}
					}
				}
			}
			return textToReturn;
		}
		#endregion

		/// <summary>
		/// Gets or sets the textManager.
		/// </summary>
		IHmiObjects TextManager
		{
			get
			{
				if (null == this.textManager)
				{
					IManagerHost managerHost = this.Context.GetService(typeof(IManagerHost)) as IManagerHost;
					this.textManager = managerHost[TypeResolver.TextObject];
				}
				return this.textManager;
			}
		}

		/// <summary>
		/// Creates the textobject for a list of type text using this range.
		/// </summary>
		/// <returns>The object handle to the new textobject.</returns>
		internal HmiObjectHandle CreateTextObject()
		{
			HmiObjectHandle textObjHandle=HmiObjectHandle.Empty;
			ListDictionary initialStateForTextObject = new ListDictionary();
			initialStateForTextObject.Add("isMultiline", true);
			initialStateForTextObject.Add("isFormatted", true);
			// List entries get multiline, formatted text objects owned by this entry, so deleting
			// the entry can delete the text.
			IHmiObject textObject=this.TextManager.CreateHmiObject(this.Handle, null, initialStateForTextObject);
			if (null != textObject)
			{
				textObjHandle=textObject.Handle;
			}
			return textObjHandle;
		}

		#region implementation of interface ISize
		/// <summary>
		/// Gets the maximum Size a object can get.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <returns>The Size.</returns>
		public Size MaxSize(Graphics graphics)
		{
			if (null != this.Entry)
			{
				return ((ISize)this.Entry).MaxSize(graphics);
			}
			// An entry without a bound object takes no space.
			return new Size(0, 0);
		}

		/// <summary>
		/// Gets the currently needed Size to completely show the text for the current language.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <returns>The current Size.</returns>
		public Size CurrentSize(Graphics graphics)
		{
			if (null != this.Entry)
			{
				return ((ISize)this.Entry).CurrentSize(graphics);
			}
			return new Size(0, 0);
		}

		/// <summary>
		/// Gets the currently needed Size to completely show the text for the specified language, even when this
		/// one is different from the current language.
		/// </summary>
		/// <param name="languageName">The name of the language.</param>
		/// <param name="graphics">The Graphics object.</param>
		/// <returns>The Size.</returns>
		public Size GetSize(string languageName, Graphics graphics)
		{
			if (null != this.Entry)
			{
				return ((ISize)this.Entry).GetSize(languageName, graphics);
			}
			return new Size(0, 0);
		}
		#endregion

		#region implementation of interface ISizeX
		/// <summary>
		/// Gets the maximum Size a object can get.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <returns>The Size.</returns>
		public Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle)
		{
			if (null != this.Entry)
			{
				// Entries that do not implement ISizeX report an empty size instead of failing.
				ISizeX sizeX = this.Entry as ISizeX;
				if (null != sizeX)
				{
					return sizeX.MaxSize(graphics, hmiFontHandle);
				}
			}
			return new Size(0, 0);
		}

		/// <summary>
		/// Gets the currently needed Size to completely show the text for the current language.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <returns>The current Size.</returns>
		public Size CurrentSize(Graphics graphics, HmiObjectHandle hmiFontHandle)
		{
			if (null != this.Entry)
			{
				ISizeX sizeX = this.Entry as ISizeX;
				if (null != sizeX)
				{
					return sizeX.CurrentSize(graphics, hmiFontHandle);
				}
			}
			return new Size(0, 0);
		}

		/// <summary>
		/// Gets the currently needed Size to completely show the text for the specified language, even when this
		/// one is different from the current language.
		/// </summary>
		/// <param name="languageName">The name of the language.</param>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <returns>The Size.</returns>
		public Size GetSize(string languageName, Graphics graphics, HmiObjectHandle hmiFontHandle)
		{
			if (null != this.Entry)
			{
				ISizeX sizeX = this.Entry as ISizeX;
				if (null != sizeX)
				{
					return sizeX.GetSize(languageName, graphics, hmiFontHandle);
				}
			}
			return new Size(0, 0);
		}

		/// <summary>
		/// Gets the maximum Size a object can get.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <param name="windowsCE">flag indicating if the WCE simplified layout should be used
		/// for size calculation.
		/// </param>
		/// <returns>The Size.</returns>
		public Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool windowsCE)
		{
			// Without the flag the text is measured as multiline, matching the multiline text
			// objects created by CreateTextObject.
			return this.MaxSize(graphics, hmiFontHandle, windowsCE, true);
		}

		/// <summary>
		/// Gets the maximum Size a object can get.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="hmiFontHandle">The handle to the font to use for the calculation.</param>
		/// <param name="windowsCE">flag indicating if the WCE simplified layout should be used
		/// for size calculation.
		/// </param>
		/// <param name="bMultiline">True if the text is multiline, otherwise False.</param>
		/// <returns>The Size.</returns>
		public Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool windowsCE, bool bMultiline)
		{
			if (null != this.Entry)
			{
				ISizeX sizeX = this.Entry as ISizeX;
				if (null != sizeX)
				{
					return sizeX.MaxSize(graphics, hmiFontHandle, windowsCE, bMultiline);
				}
			}
			return new Size(0, 0);
		}

		#endregion implementation of interface ISizeX

		/// <summary>
		/// Gets the list using this range. If the handle of the parent has not yet assigned
		/// the object handle of the parent will be returned instead.
		/// </summary>
		[NotScan()]
		public IHmiTextImageList ListParent
		{
			get
			{
				// The parent list is cached once resolved; it is not serialized, so it is looked
				// up again after loading.
				if ((null == this.listParent) && (this.Parent != HmiObjectHandle.Empty))
				{
					this.listParent=this.Parent.GetHmiObject(this.Context) as IHmiTextImageList;
				}
				return this.listParent;
			}
		}
		/// <summary>
		/// Gets the list range of the containing list.
		/// </summary>
		[NotScan()]
		public ListRange ListRange
		{
			get
			{
				HmiTextImageList listParent = this.ListParent as HmiTextImageList;
				if (null != listParent)
				{
					return listParent.ListRange;
				}
				// Without a parent list the entry is treated as belonging to a dynamic list.
				return Siemens.Welrator.Hmi.Utah.Text.ListRange.Dynamic;
			}
		}


		/// <summary>
		/// This method prepares the changes of the dependent entries.
		/// </summary>
		public void PrepareModificationForRange()
		{
			this.PrepareModification();
		}

		/// <summary>
		/// This method creates a range. It is called by the range editor.
		/// </summary>
		/// <param name="rangeType">The range type.</param>
		/// <param name="from">The range from value.</param>
		/// <param name="to">The range to value.</param>
		/// <returns>The range.</returns>
		public IRange CreateRange(RangeTypeId rangeType, int from, int to)
		{
			return new Range(this, rangeType, from, to);
		}

		/// <summary>
		/// This method creates a range candidate from the given string representation.
		/// </summary>
		/// <param name="rangeValue">The string representation of a range.</param>
		/// <param name="throwException">Indicates if an exception shall be thrown if an invalid string has been specified.</param>
		/// <returns>The range candidate or null if the range is invalid.</returns>
		public IRangeCandidate CreatesRangeCandidateFromString(string rangeValue, bool throwException)
		{
			IRangeCandidate rangeCandidate = null;
			if (null != rangeValue)
			{
				rangeValue = rangeValue.Trim();
				bool bCreated = false;
				NotSupportedException nse = null;
				RangeTypeId rangeType = RangeTypeId.Range;
				int from = 0;
				int to = 0;

				// "Default" in any case, and the same word without its first character, select the
				// Default type; the current From/To are kept.
				if (string.Compare(rangeValue, RangeTypeId.Default.ToString(), true) == 0 ||
					string.Compare(rangeValue, RangeTypeId.Default.ToString().Remove(0, 1), true) == 0)
				{
					rangeType = RangeTypeId.Default;
					from = this.RangeValue.From;
					to = this.RangeValue.To;
					bCreated = true;
				}
				else
				{
					try
					{
						int separatorPos = -1;
						// Only dynamic lists accept a From/To pair; Fixed and Free lists parse the
						// whole text as one number.
						if (this.ListRange == ListRange.Dynamic)
						{
							separatorPos = rangeValue.IndexOf(",");
							if (separatorPos < 0)
							{
								// a single sign can also be used as separator, e.g. 10-250
								separatorPos = rangeValue.IndexOf("-", 1);
							}
						}
						if (separatorPos >= 0)
						{
							string fromValue = rangeValue.Substring(0, separatorPos).Trim();
							if (fromValue.Length > 0)
							{
								from = Convert.ToInt32(fromValue);
								string toValue = rangeValue.Substring(separatorPos + 1).Trim();
								if (toValue.Length > 0)
								{
									to = Convert.ToInt32(toValue);
								}
								else
								{
									// A trailing separator with nothing after it yields a single
									// value, e.g. "7," gives (7,7).
									to = from;
								}
								// Reversed bounds such as "10,5" are rejected.
								if (from <= to)
								{
									bCreated = true;
								}
								else
								{
									nse = new NotSupportedException(new System.Resources.ResourceManager(this.GetType()).GetString("RangeConvertError_IncorrectFromToValues"));
								}
							}
							else
							{
								nse= new NotSupportedException(new System.Resources.ResourceManager(this.GetType()).GetString("RangeConvertError_UnableToFindFromValue"));
							}
						}
						// this is the else case, separator inactive or separator could not be found in the string
						else
						{
							from = Convert.ToInt32(rangeValue);
							to = from;
							bCreated = true;
						}
					}
					catch (SystemException ex)
					{
						// Format and overflow errors of the number conversion end up here and make
						// the string invalid.
						nse= new NotSupportedException((new System.Resources.ResourceManager(this.Manager.HmiType)).GetString("RangeConvertError"), ex);
						bCreated=false;
					}
				}
				// Errors are thrown only when requested; otherwise null is returned.
				if (throwException && null != nse)
				{
					throw nse;
				}
				if (bCreated && null == nse)
				{
					rangeCandidate = new RangeCandidate(rangeType, from, to);
				}
			}
			return rangeCandidate;
		}

		/// <summary>
		/// Check whether or not the specified range candidate has been created successfully
		/// and is correct.
		/// </summary>
		/// <param name="rangeCandidate">The range candidate to be tested.</param>
		/// <returns>True if the given rangeCandidate is valid, otherwise False.</returns>
		public bool CheckRangeCandidate(IRangeCandidate rangeCandidate)
		{
			bool rangeExists = false;
			if (null != rangeCandidate)
			{
				rangeExists = true;

				// check from to if existing
				if (rangeExists && rangeCandidate.RangeType == RangeTypeId.Range)
				{
					// Dynamic lists need From ≤ To; Fixed lists a single value from 0 to 31; Free
					// lists a single value 0 or 1.
					if ((this.ListRange == ListRange.Dynamic && rangeCandidate.From > rangeCandidate.To) ||
						(this.ListRange == ListRange.Fixed && (rangeCandidate.From != rangeCandidate.To || rangeCandidate.From < 0 || rangeCandidate.To < 0 || rangeCandidate.From > 31)) ||
						(this.ListRange == ListRange.Free && (rangeCandidate.From != rangeCandidate.To || rangeCandidate.From < 0 || rangeCandidate.To < 0 || rangeCandidate.From > 1)))
					{
						rangeExists = false;
					}
				}

				// 1. default type exists
				if (rangeExists && rangeCandidate.RangeType == RangeTypeId.Default && this.ListRange == ListRange.Free)
				{
					rangeExists = false;
				}

				//  check if negative value inserted (from or to negative value)
				if (rangeExists)
				{
					// 2. Check if the Negative Value is valid for a dynamic list
					if (RangeTypeId.Range == rangeCandidate.RangeType && ListRange.Dynamic == this.ListRange)
					{
						// Negative values in dynamic lists are rejected only if the list forbids
						// them; without a parent list they pass this step.
						if ((rangeCandidate.From < 0 || rangeCandidate.To < 0))
						{
							HmiTextImageList listParent = Parent.GetHmiObject(this.ManagerHost) as HmiTextImageList;
							if (null != listParent)
							{
								if (!listParent.IsNegativeValueValid())
								{
									rangeExists = false;
								}
							}
						}
					}
				}

				//  check if the range type is consistent with the list
				if (rangeExists)
				{
					// The range type must be one the parent list allows; without a parent list or
					// allowed types the candidate fails.
					rangeExists = false;
					HmiTextImageList parentList = Parent.GetHmiObject(this.ManagerHost) as HmiTextImageList;
					if (null != parentList)
					{
						RangeTypeId[] rangeTypes = parentList.GetAllowedRangeTypes();
						if (null != rangeTypes)
						{
							foreach (RangeTypeId originalType in rangeTypes)
							{
								if (rangeCandidate.RangeType == originalType)
								{
									rangeExists = true;
									break;
								}
							}
						}
					}
				}
			}
			return rangeExists;
		}

		/// <summary>
		/// To be called by an IRange when its properties have changed.
		/// </summary>
		/// <param name="oldValue">The old range.</param>
		/// <param name="newValue">The new range.</param>
		public void OnRangeChanged(IRange oldValue, IRange newValue)
		{
			// The stored range is replaced before the list is notified, so the list sees the new
			// value through this entry.
			this.rangeValue=(Range) newValue;
			HmiTextImageList listParent = this.Parent.GetHmiObject(this.ManagerHost) as HmiTextImageList;
			if (null != listParent)
			{
				listParent.OneRangeChanged(this, newValue);
			}
			this.OnObjectChanged("RangeValue", oldValue);
			// A separate Default notification is raised only when the range type moves into or out
			// of Default.
			if ((RangeTypeId.Default == oldValue.RangeType && RangeTypeId.Default != newValue.RangeType) ||
				(RangeTypeId.Default != oldValue.RangeType && RangeTypeId.Default == newValue.RangeType))
			{
				this.OnObjectChanged("Default", (RangeTypeId.Default == oldValue.RangeType));
			}
		}

		/// <summary>
		/// Called by Entry or Parent. The range representation can change although the range has remained
		/// the same.
		/// </summary>
		internal void OnStatusChanged()
		{
			this.OnObjectChanged("RangeValue", this.RangeValue);
		}

		/// <summary>
		/// Gets the persit object of this object.
		/// </summary>
		[NotScan()]
		public override IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject propertyObject = base.Properties;

				// The name is not persisted for ranges; the range is stored as type, from and to.
				propertyObject.Name = null;
				// the HmiTextImageRange class contains not localisable properties only
				propertyObject["RangeType"] = (byte) this.rangeValue.RangeType;
				propertyObject["RangeFrom"] = this.rangeValue.From;
				propertyObject["RangeTo"] = this.rangeValue.To;
				propertyObject["EntryHandle"] = this.entryHandle;
				return propertyObject;
			}
			set
			{
				base.Properties = value;
				int from = 0;
				int to = 0;
				RangeTypeId rangeType = RangeTypeId.Range;
				// Missing or mistyped values fall back to 0, 0 and Range, so older or incomplete
				// data still load.
				if (value["RangeFrom"] is int)
				{
					from = (int) value["RangeFrom"];
				}
				if (value["RangeTo"] is int)
				{
					to = (int) value["RangeTo"];
				}
				// An unknown range type byte is ignored and the type stays Range.
				if (value["RangeType"] is byte && Enum.IsDefined(typeof(RangeTypeId), (int)(byte)value["RangeType"])) 
				{
					rangeType = (RangeTypeId) (byte) value["RangeType"];
				}
				this.rangeValue = new Range(this, rangeType, from, to);
				// The cached entry is reset here, so Entry resolves the restored handle again.
				this.entryHandle = (HmiObjectHandle) value["EntryHandle"];
				this.entry = null;
				// free properties
				value.FreeAdditionalProperties();
			}
		}

		#region implementation of interface IComparable
		/// <summary>
		/// Implementation of IComparable.CompareTo
		/// </summary>
		/// <param name="x">The other object</param>
		/// <returns>0 if objects are equal
		///         -1 if this object comes first in a sorted list
		///          1 if the other object comes first in a sorted list</returns>
		int IComparable.CompareTo(object x)
		{
			HmiTextImageRange otherRange = x as HmiTextImageRange;
			return this.CompareTo(otherRange);
		}

		/// <summary>
		/// Implementation of IComparable.CompareTo
		/// </summary>
		/// <param name="x">The other object</param>
		/// <returns>0 if objects are equal
		///         -1 if this object comes first in a sorted list
		///          1 if the other object comes first in a sorted list</returns>
		public int CompareTo(HmiTextImageRange x)
		{
			int value = -1;
			if (null == x)
			{
				// Any range sorts after null.
				value = 1;
			}
			else
			{
				// Range order comes first; entries only decide between equal ranges.
				value = ((Range) this.RangeValue).CompareTo((IRange) ((Range) x.RangeValue));
				if (0 == value)
				{
					// ranges are equal, compare the entries
					IHmiObject entry = this.Entry;
					if (null != entry)
					{
						// The entry type of this object decides how the contents are compared.
						if (TypeResolver.TextObject == entry.HmiType)
						{
							value = this.CompareTexts(entry as IHmiText, x.Entry as IHmiText);
						}
						else if (TypeResolver.TextImage == entry.HmiType)
						{
							value = string.Compare(entry.Name, x.Entry != null ? x.Entry.Name : null, false,
								System.Globalization.CultureInfo.InvariantCulture);
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// This one compares two texts for equality
		/// </summary>
		/// <param name="thisText">The text to compare to.</param>
		/// <param name="otherText">The text to compare with.</param>
		/// <returns>0 if texts are equal
		///         -1 if this object comes first in a sorted list
		///          1 if the other object comes first in a sorted list</returns>
		private int CompareTexts(IHmiText thisText, IHmiText otherText)
		{
			// If at least one object is empty then compare referenes.
			if (((null == thisText) || (null == otherText)))
			{
				// A missing text sorts before an existing one; two missing texts are equal.
				if (thisText != otherText)
				{
					if (null != thisText)
					{
						return 1;
					}
					else
					{
						return -1;
					}
				}
				else
				{
					return 0;
				}
			}

			ILanguageManager languageManager = this.ManagerHost[TypeResolver.TextLanguage] as ILanguageManager;
			if (null != languageManager)
			{
				IList allLanguages = languageManager.GetLanguageNames();
				int result = 0; // At the end, equal is returned if there are no languages
				if (null != allLanguages)
				{
					// Languages are compared in the manager's order and the first difference
					// decides.
					for (int i = 0; i < allLanguages.Count && result == 0; i++)
					{
						if (CultureInfoX.IsCultureName((string) allLanguages[i]))
						{
							// A language in which both texts are empty is skipped.
							if (!thisText.IsEmpty((string) allLanguages[i]) || !otherText.IsEmpty((string) allLanguages[i]))
							{
								string textValue = thisText[(string) allLanguages[i]];
								string entryValue = otherText[(string) allLanguages[i]];
								if (null != textValue && null != entryValue)
								{
									// compare this text with the other one
									result = textValue.CompareTo(entryValue);
								}
								else
								{
									// A null value sorts before a non-null one.
									result = textValue == entryValue ? 0 : null == textValue ? -1 : 1;
								}
							}
							// check if equal, otherwise return the compare result
							if (0 != result)
							{
								break;
							}
						}
					}
				}
				return result;
			}

			// should never happen but returns "equal" in any case
			return 0;
		}
		#endregion implementation of interface IComparable

	}
}
