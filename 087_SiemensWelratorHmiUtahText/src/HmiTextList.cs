using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This class represents the HMI text list. It is derived from the class HmiTextImageList. The base class contains
	/// members which are common for the text and the image list. Only the functionality which is special for the
	/// corresponding class is implemented here.
	/// </summary>
	public class HmiTextList: HmiTextImageList, IHmiTextList, ISizeX
	{

		/// <summary>
		/// Initializes a new instance of the HmiTextList class.
		/// </summary>
		public HmiTextList()
		{
			listType = ListType.Text;
		}

		#region Event-handling methods and required attributes

		/// <summary>
		/// This event is send if a text list entry changed. This event handler can be utilized to update the references.
		/// </summary>
		public event EventHandler OnTextListEntryChanged;

		#endregion

		// DataAccess support

		#region public static properties - DataAccess

		/// <summary>
		/// Gets the maximum number of instances of the class HmiTextList
		/// </summary>
		[NotScan]
		public static long MaxNrOfInstances { get { return long.MaxValue; } }

		#endregion

		#region Implementation of IHmiTextList members

		#region Max size members
		/// <summary>
		/// Calculates the maximum size in pixels of all entries of a text list. This method uses always the metafile creation tag
		/// in case of F1 font handles.
		/// The method calculates the size in respect of the font and all entries of the text list.
		/// </summary>
		/// <param name="graphics">Provides the object like e.g. the font which influenced the size</param>
		/// <param name="hmiFontHandle">The HmiObjectHandle of the HmiFont or HmiSharedFont whose attributes should be used for the size calulation</param>
		/// <returns>The size in pixels</returns>
		public Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle)
		{
			IList handles = ListEntries;
			int width = 0;
			int height = 0;
			// Each result dimension is the largest width or height over all entries, taken
			// independently. For entries of 40x10 and 20x30 the result is 40x30. Empty handles,
			// unresolved objects and non-range objects are skipped, and an empty list yields 0x0.
			foreach (HmiObjectHandle textImageRangeHandle in handles)
			{
				if (textImageRangeHandle != HmiObjectHandle.Empty)
				{
					IHmiObject hmiObject = textImageRangeHandle.GetHmiObject(Context);
					if (hmiObject != null)
					{
						HmiTextImageRange textImageRangeObj = hmiObject.BaseHmiObject as HmiTextImageRange;
						if (textImageRangeObj != null)
						{
							Size tmpSize = textImageRangeObj.MaxSize(graphics, hmiFontHandle);
							if (tmpSize.Width > width)
							{
								width = tmpSize.Width;
							}
							if (tmpSize.Height > height)
							{
								height = tmpSize.Height;
							}
						}
					}
				}
			}
			return (new Size (width, height));
		}

		/// <summary>
		/// Calculates the maximum size in pixels of all entries of a text list. This method uses the metafile creation tag in case of F1 font
		/// handles but not in case of other devices.
		/// The method calculates the size in respect of the font and all entries of the text list.
		/// </summary>
		/// <param name="graphics">Provides the object like e.g. the font which influenced the size</param>
		/// <param name="hmiFontHandle">The HmiObjectHandle of the HmiFont or HmiSharedFont whose attributes should be used for the size calulation</param>
		/// <param name="windowsCE">True -> Use Windows CE compatible metafile creation in case of F1 font handle</param>
		/// <returns>The size in pixels</returns>
		public Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool windowsCE)
		{
			// Line wrapping is always considered in this overload.
			return MaxSize(graphics, hmiFontHandle, windowsCE, true);
		}

		/// <summary>
		/// Calculates the maximum size in pixels of all entries of a text list. This method uses the metafile creation tag in case of F1 font
		/// handles but not in case of other devices.
		/// The method calculates the size in respect of the font and all entries of the text list.
		/// </summary>
		/// <param name="graphics">Provides the object like e.g. the font which influenced the size</param>
		/// <param name="hmiFontHandle">The HmiObjectHandle of the HmiFont or HmiSharedFont whose attributes should be used for the size calulation</param>
		/// <param name="windowsCE">True -> Use Windows CE compatible metafile creation in case of F1 font handle</param>
		/// <param name="bMultiline">True -> consider the line wrap</param>
		/// <returns>The size in pixels</returns>
		public Size MaxSize(Graphics graphics, HmiObjectHandle hmiFontHandle, bool windowsCE, bool	bMultiline)
		{
			IList handles = ListEntries;
			int width = 0;
			int height = 0;
			// Same per-dimension maximum as the two-argument overload, with the Windows CE and
			// multiline flags passed on to each entry.
			foreach (HmiObjectHandle textImageRangeHandle in handles)
			{
				if (textImageRangeHandle != HmiObjectHandle.Empty)
				{
					IHmiObject hmiObject = textImageRangeHandle.GetHmiObject(Context);
					if (hmiObject != null)
					{
						HmiTextImageRange textImageRangeObj = hmiObject.BaseHmiObject as HmiTextImageRange;
						if (textImageRangeObj != null)
						{
							Size tmpSize = textImageRangeObj.MaxSize(graphics, hmiFontHandle, windowsCE, bMultiline);
							if (tmpSize.Width > width)
							{
								width = tmpSize.Width;
							}
							if (tmpSize.Height > height)
							{
								height = tmpSize.Height;
							}
						}
					}
				}
			}
			return (new Size (width, height));
		}
		#endregion

		#region Is size members
		/// <summary>
		/// Calculates the maximum size in pixels of all entries of a text list.
		/// The method calculates the size in respect of the given font and all entries of the text list.
		/// </summary>
		/// <param name="graphics">Provides the object like e.g. the font which influenced the size</param>
		/// <param name="hmiFontHandle">The HmiObjectHandle of the HmiFont or HmiSharedFont whose attributes should be used for the size calulation</param>
		/// <returns>The size in pixels</returns>
		public Size CurrentSize(Graphics graphics, HmiObjectHandle hmiFontHandle)
		{
			IList handles = ListEntries;
			int width = 0;
			int height = 0;
			// Per-dimension maximum of each entry's current size, with the same skipping rules as
			// MaxSize.
			foreach (HmiObjectHandle textImageRangeHandle in handles)
			{
				if (textImageRangeHandle != HmiObjectHandle.Empty)
				{
					IHmiObject hmiObject = textImageRangeHandle.GetHmiObject(Context);
					if (hmiObject != null)
					{
						HmiTextImageRange textImageRangeObj = hmiObject.BaseHmiObject as HmiTextImageRange;
						if (textImageRangeObj != null)
						{
							Size tmpSize = textImageRangeObj.CurrentSize(graphics, hmiFontHandle);
							if (tmpSize.Width > width)
							{
								width = tmpSize.Width;
							}
							if (tmpSize.Height > height)
							{
								height = tmpSize.Height;
							}
						}
					}
				}
			}
			return (new Size (width, height));
		}
		#endregion

		#region Get size members
		/// <summary>
		/// Calculates the size in pixels of a text list entry for a dedicated language.
		/// The method calculates the size in respect of the given languace, the given font and all entries of the text list.
		/// </summary>
		/// <param name="graphics">Provides the object like e.g. the font which influenced the size</param>
		/// <param name="hmiFontHandle">The HmiObjectHandle of the HmiFont or HmiSharedFont whose attributes should be used for the size calulation</param>
		/// <param name="languageName">The language for which the size should be determined.</param>
		/// <returns>The size in pixels</returns>
		public Size GetSize(string languageName, Graphics	graphics, HmiObjectHandle hmiFontHandle)
		{
			IList handles = ListEntries;
			int width = 0;
			int height = 0;
			// Per-dimension maximum over all entries for the one given language. The result can
			// combine the width of one entry with the height of another.
			foreach (HmiObjectHandle textImageRangeHandle in handles)
			{
				if (textImageRangeHandle != HmiObjectHandle.Empty)
				{
					IHmiObject hmiObject = textImageRangeHandle.GetHmiObject(Context);
					if (hmiObject != null)
					{
						HmiTextImageRange textImageRangeObj = hmiObject.BaseHmiObject as HmiTextImageRange;
						if (textImageRangeObj != null)
						{
							Size tmpSize = textImageRangeObj.GetSize(languageName, graphics, hmiFontHandle);
							if (tmpSize.Width > width)
							{
								width = tmpSize.Width;
							}
							if (tmpSize.Height > height)
							{
								height = tmpSize.Height;
							}
						}
					}
				}
			}
			return (new Size (width, height));
		}
		#endregion
		#endregion

		#region Implementation of IForwardReference
		
		/// <summary>
		/// The forward references
		/// </summary>
		[NonSerialized, UtahIgnore, NoCompare]
		private IDictionary<HmiObjectHandle, ForwardReferencedFieldsInfo> forwardReferencedFields;

		/// <summary>
		/// True while this list is open on the current recursive check path
		/// </summary>
		[NonSerialized, UtahIgnore, NoCompare]
		private bool recursiveCheckActive;

		/// <summary>
		/// Gets an IDictionary collection of the HmiObjectHandle of the referenced HmiTextImageRange keys and ForwardReferencedNumberTagsAndTextLists values.
		/// </summary>
		[Browsable(false), NotScan, NoCompare]
        public IDictionary<HmiObjectHandle, ForwardReferencedFieldsInfo> ForwardReferencedFields
		{
			get
			{
				// Only textlists support creation ot the forward reference dictionary.
				if( this.ListType == ListType.Text && 
					this.forwardReferencedFields == null )
				{
                    this.forwardReferencedFields = new Dictionary<HmiObjectHandle, ForwardReferencedFieldsInfo>();
					foreach(HmiObjectHandle handle in this.ListEntries)
					{
                        IHmiObject textImageRange = handle.GetHmiObject(this.Context);
						if(textImageRange != null)
						{
							IHmiTextImageRange obj = textImageRange.BaseHmiObject as IHmiTextImageRange;
							if(obj != null)
							{
								// Dictionary.Add throws if two entries have the same range handle.
								// The value is built from the entry's text object, which may be
								// null if the entry is not formatted text.
								this.forwardReferencedFields.Add(obj.Handle, new ForwardReferencedFieldsInfo(obj.EntryHandle.GetHmiObject(this.Context) as IFormattedBaseText));
							}
						}
					}
				} // if( ListType == ListType.Text && 
				return this.forwardReferencedFields;
			}
		}

		#endregion Implementation of IForwardReference

		/// <summary>
		/// Used toKeep the forward references up to date. This
		/// method is called by the contained text range
		/// </summary>
		/// <param name="textRangeHandle">The HmiObjectHandle of the text range</param>
		/// <param name="formattedText">The text object</param>
		internal void TextEntryHandleObjectAdded(HmiObjectHandle textRangeHandle, IFormattedBaseText formattedText)
		{
			// These updates only apply after the dictionary has been built. Until then there is
			// nothing to update, and the next read builds a fresh dictionary from the current
			// entries. Add throws if the handle is already present.
			if(this.forwardReferencedFields != null)
			{
				this.forwardReferencedFields.Add(textRangeHandle, new ForwardReferencedFieldsInfo(formattedText));
			}
			// The event fires whether or not the dictionary exists.
			if(this.OnTextListEntryChanged != null)
			{
				this.OnTextListEntryChanged(this, new TextEntryChangedEventArgs(textRangeHandle));
			}
		}

		/// <summary>
		/// Used to keep the forward references up to date. This method is called by the contained
		/// text range.
		/// </summary>
		/// <param name="textRangeHandle">The HmiObjectHandle of the text range</param>
		internal void TextEntryHandleObjectDeleted(HmiObjectHandle textRangeHandle)
		{
			if(this.forwardReferencedFields != null)
			{
				this.forwardReferencedFields.Remove(textRangeHandle);
			}
			if(this.OnTextListEntryChanged != null)
			{
				this.OnTextListEntryChanged(this, new TextEntryChangedEventArgs(textRangeHandle));
			}
		} // internal void TextEntryHandleObjectDeleted(...

		/// <summary>
		/// Used to keep the forward references up to date. This method is called by the contained
		/// text range.
		/// </summary>
		/// <param name="textRangeHandle">The HmiObjectHandle of the text range</param>
		/// <param name="formattedText">The text object</param>
		internal void TextEntryHandleObjectChanged(HmiObjectHandle textRangeHandle, IFormattedBaseText formattedText)
		{
			if(this.forwardReferencedFields != null)
			{
				// Remove followed by Add replaces the value, and it works whether or not the key
				// was present before.
				this.forwardReferencedFields.Remove(textRangeHandle);
				this.forwardReferencedFields.Add(textRangeHandle, new ForwardReferencedFieldsInfo(formattedText));
			}
			if(this.OnTextListEntryChanged != null)
			{
				this.OnTextListEntryChanged(this, new TextEntryChangedEventArgs(textRangeHandle));
			}
		}

        /// <summary>
		/// Recursively check the text list, including check of nested textlists if exist. The argument 
		/// maxNumberNestedTextlists is for real number of nested textlist, if exist.
		/// </summary>
		/// <param name="maxTextListRecursion">Maximum number of times breaking recursivelly the expansion of textlists.</param>
		/// <param name="numberNestedTextlistsComplete"></param>
		/// <param name="maxNumberReferencedTagFields"></param>
		/// <param name="maxNumberReferencedTextLists"></param>
		/// <param name="maxNumberReferencedTagsAndTextLists"></param>
		/// <param name="maxNumberNestedTextlists"></param>
		/// <returns></returns>
		public bool RecursiveCheckTextList(int		maxTextListRecursion, 
			ref int	numberNestedTextlistsComplete, 
			out int	maxNumberReferencedTagFields, 
			out int	maxNumberReferencedTextLists, 
			out int	maxNumberReferencedTagsAndTextLists, 
			out int	maxNumberNestedTextlists)
		{
			bool bOk = true;

			maxNumberReferencedTagFields = 0;
			maxNumberReferencedTextLists = 0;
			maxNumberReferencedTagsAndTextLists = 0;
			maxNumberNestedTextlists = 0;

			// Depth counter shared across the whole recursion. It is raised on entry and lowered
			// on exit, so at any point it equals the number of lists currently open on the path.
			numberNestedTextlistsComplete++;
			this.recursiveCheckActive = true;

            // Referencing the list itself or a cycle fails the check, because a list that is
            // already open on the current path is not examined again, even with no depth limit.
            foreach (KeyValuePair<HmiObjectHandle, ForwardReferencedFieldsInfo> textListEntry in ForwardReferencedFields)
			{
				int numberReferencedTagFields			= 0;
				int numberReferencedTextLists			= 0;
				int numberReferencedTagsAndTextLists	= 0;
				int tmpMaxNumberNestedTextlists			= 0;

				bOk = this.CheckTextListEntry(textListEntry.Value, 
					maxTextListRecursion, 
					ref numberNestedTextlistsComplete, 
					out numberReferencedTagFields, 
					out numberReferencedTextLists, 
					out numberReferencedTagsAndTextLists, 
					out tmpMaxNumberNestedTextlists);
	
				// we will evaluate the maximum number of nested textlists that can be found in the textlist
				maxNumberReferencedTagFields			= Math.Max(maxNumberReferencedTagFields, numberReferencedTagFields);
				maxNumberReferencedTextLists			= Math.Max(maxNumberReferencedTextLists, numberReferencedTextLists);
				maxNumberReferencedTagsAndTextLists		= Math.Max(maxNumberReferencedTagsAndTextLists, numberReferencedTagsAndTextLists);
				maxNumberNestedTextlists				= Math.Max(maxNumberNestedTextlists, tmpMaxNumberNestedTextlists);
				
				// error, for example, if nested textlist level is too high
				if (!bOk)	break;
			}

			// Adds this list's own level. A list whose entries reference no other list reports 1.
			maxNumberNestedTextlists = maxNumberNestedTextlists+1;

			// correct the numberNestedTextlistsComplete back to current value, so all nested 
			// textlists must come back
			this.recursiveCheckActive = false;
			numberNestedTextlistsComplete--;

			return bOk;
		}

		
		/// <summary>
		/// Recursively check all text list. Handle nested textlists if exist.
		/// </summary>
        /// <param name="info"></param>
		/// <param name="maxTextListRecursion"></param>
		/// <param name="numberNestedTextlistsComplete"></param>
		/// <param name="numberReferencedTagFields"></param>
		/// <param name="numberReferencedTextLists"></param>
		/// <param name="numberReferencedTagsAndTextLists"></param>
		/// <param name="maxNestedTextlists"></param>
		/// <returns></returns>
        private bool CheckTextListEntry(ForwardReferencedFieldsInfo info,
            int maxTextListRecursion,
			ref int numberNestedTextlistsComplete,
			out int numberReferencedTagFields,
			out int numberReferencedTextLists,
			out int numberReferencedTagsAndTextLists,
			out int maxNestedTextlists)
		{
			bool bOk = true;

			// An entry's directly referenced tags count both as tag fields and as tags plus lists.
			// The nested lists' totals are then summed on top.
			numberReferencedTagFields			= info.ForwardReferencedNumberTags;
			numberReferencedTextLists			= 0;
			numberReferencedTagsAndTextLists	= info.ForwardReferencedNumberTags;
			maxNestedTextlists					= 0;

			// check if we need to nest into text list if exits
            foreach (HmiObjectHandle textlistHandle in info.ForwardReferencedTextLists)
			{
				int tmpNumberReferencedTagFields		= 0;
				int tmpNumberReferencedTextLists		= 0;
				int tmpNumberReferencedTagsAndTextLists	= 0;
				int tmpMaxNestedTextlists				= 0;

				// Handles that do not resolve to an HmiTextList produce no counts and do not fail
				// the check.
				bOk = this.CheckForwardReferencedTextList(textlistHandle.GetHmiObject(this.Context) as HmiTextList, maxTextListRecursion, ref numberNestedTextlistsComplete, 
					ref tmpNumberReferencedTagFields, 
					ref tmpNumberReferencedTextLists, 
					ref tmpNumberReferencedTagsAndTextLists, 
					ref tmpMaxNestedTextlists);

				// The break comes before summing, so a failing nested list contributes nothing to
				// this entry's totals.
				if (!bOk)	break;
					
				// we will evaluate the maximum number of nested textlists that can be found in the textlist
				numberReferencedTagFields			+= tmpNumberReferencedTagFields;
				numberReferencedTextLists			+= tmpNumberReferencedTextLists;
				numberReferencedTagsAndTextLists	+= tmpNumberReferencedTagsAndTextLists;
				maxNestedTextlists					= Math.Max(maxNestedTextlists, tmpMaxNestedTextlists);
				
			}

			return bOk;
		}


		/// <summary>
		/// A text list has been found, so get the number of tags and the number of nested 
		/// textlists
		/// </summary>
		/// <param name="forwardReferencedTextList">Hosting nested text</param>
		/// <param name="maxTextListRecursion"></param>
		/// <param name="numberNestedTextListsComplete"></param>
		/// <param name="numberReferencedTagFields"></param>
		/// <param name="numberReferencedTextLists"></param>
		/// <param name="numberReferencedTagsAndTextLists"></param>
		/// <param name="maxNumberNestedTextlists"></param>
		/// <returns></returns>
		private bool CheckForwardReferencedTextList(HmiTextList forwardReferencedTextList,
			int  maxTextListRecursion, 
			ref  int numberNestedTextListsComplete, 
			ref  int numberReferencedTagFields, 
			ref  int numberReferencedTextLists, 
			ref  int numberReferencedTagsAndTextLists,
			ref  int maxNumberNestedTextlists)
		{
			bool bOk = true;

			if (forwardReferencedTextList != null)
			{
				numberReferencedTagFields			= 0;
				numberReferencedTextLists			= 0;
				numberReferencedTagsAndTextLists	= 0;
				maxNumberNestedTextlists			= 0;

				// Yes, this is a textlist
				numberReferencedTextLists++;		
				numberReferencedTagsAndTextLists++;

				// A negative limit of -1 disables the depth check. When the counter is above the
				// limit, the list is still counted but its contents are not examined.
				if (maxTextListRecursion > -1)
				{
					// All textlists entries must not be checked so we should skip if maxTextListRecursion is reached.
					if (numberNestedTextListsComplete > maxTextListRecursion)
					{
						bOk = false;
					}
				}

				// A list that is already open on the current path would recurse without end.
				if (forwardReferencedTextList.recursiveCheckActive)
				{
					bOk = false;
				}
			
			
				// check textlist entries real nested
				if (bOk)
				{
					int tmpNumberReferencedTagFields			= 0;
					int tmpNumberReferencedTextLists			= 0;
					int tmpNumberReferencedTagsAndTextLists		= 0;
					int tmpMaxNumberNestedTextlists				= 0;
				

					bOk = forwardReferencedTextList.RecursiveCheckTextList(maxTextListRecursion, ref numberNestedTextListsComplete,
						out tmpNumberReferencedTagFields, out tmpNumberReferencedTextLists, out tmpNumberReferencedTagsAndTextLists, out tmpMaxNumberNestedTextlists);
				
					numberReferencedTagFields			+= tmpNumberReferencedTagFields;
					numberReferencedTextLists			+= tmpNumberReferencedTextLists;
					numberReferencedTagsAndTextLists	+= tmpNumberReferencedTagsAndTextLists;
					maxNumberNestedTextlists			= Math.Max(maxNumberNestedTextlists, tmpMaxNumberNestedTextlists);
				}
			}
			return bOk;
		}

	}	// End of public class HmiTextList: HmiTextImageList, IHmiTextList
}
