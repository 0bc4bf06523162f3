using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Tag;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// What the fields of one text list entry refer to: how many tags, and which text lists (these
	/// are followed when nested text lists are checked).
	/// </summary>
	public class ForwardReferencedFieldsInfo
	{
		private readonly int forwardReferencedNumberTags;
		private readonly List<HmiObjectHandle> forwardReferencedTextLists = new List<HmiObjectHandle>();

		public ForwardReferencedFieldsInfo(IFormattedBaseText formattedText)
		{
			IList handles = formattedText != null ? formattedText.ReferencedHmiObjects : null;
			if (handles == null)
			{
				return;
			}
			foreach (object entry in handles)
			{
				if (!(entry is HmiObjectHandle))
				{
					continue;
				}
				HmiObjectHandle handle = (HmiObjectHandle)entry;
				Type type = handle.HmiType;
				if (type == null)
				{
					continue;
				}
				if (typeof(IHmiTag).IsAssignableFrom(type))
				{
					this.forwardReferencedNumberTags++;
				}
				else if (typeof(IHmiTextList).IsAssignableFrom(type))
				{
					this.forwardReferencedTextLists.Add(handle);
				}
			}
		}

		/// <summary>
		/// The number of tag fields of the entry.
		/// </summary>
		public int ForwardReferencedNumberTags
		{
			get { return this.forwardReferencedNumberTags; }
		}

		/// <summary>
		/// The text lists the entry's fields show.
		/// </summary>
		public IList<HmiObjectHandle> ForwardReferencedTextLists
		{
			get { return this.forwardReferencedTextLists; }
		}
	}
}
