/*
 * Exposes the objects referenced by a formatted text as an array of handles. Reads take the text's
 * ReferencedHmiObjects and sort them. Writes pass that same sorted list, with the new handles, to
 * FixReferences, so old and new references are paired by position in the sort order.
 */
using System;
using System.ComponentModel;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Implements the type converter for formatted text referenced objects.
	/// </summary>
	public class FormattedTextReferenceInfo : HandleArrayReferenceInfo
	{
		public FormattedTextReferenceInfo(PropertyDescriptor property):
			base(property, null)
		{ }

		protected override bool InternalGetIsReadOnly()
		{
			return false;
		}

		protected override HmiObjectHandle[] InternalGetValues(IHmiObject o)
		{
			ArrayList list = GetReferencesFromFormattedText(o);
			return list.ToArray(typeof(HmiObjectHandle)) as HmiObjectHandle[];
		}

		protected override void InternalSetValues(IHmiObject o, HmiObjectHandle[] handles, BackRefHandling backRefHandling)
		{
			IList referenceList = GetReferencesFromFormattedText(o);
			// New handles are applied only when their count equals the current number of
			// references, because FixReferences pairs the two lists by position; otherwise nothing
			// happens.
			if (handles != null && handles.Length == referenceList.Count && o != null)
			{
				IFormattedBaseText fmt = o.BaseHmiObject as IFormattedBaseText;
				if (fmt != null)
				{
					fmt.FixReferences(referenceList, handles);
				}
			}
		}

		protected ArrayList GetReferencesFromFormattedText(IHmiObject o)
		{
			ArrayList result = new ArrayList();
			if (o != null)
			{
				IFormattedBaseText fmt = o.BaseHmiObject as IFormattedBaseText;
				if (fmt != null)
				{
					result.AddRange(fmt.ReferencedHmiObjects);
				}
			}
			// Sorting gives reads and writes the same order, so index i in a handle array written
			// back refers to the same reference that was read at index i.
			result.Sort();

			return result;
		}
	}
}
