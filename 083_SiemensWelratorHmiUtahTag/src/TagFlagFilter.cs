/*
 * Selects HMI objects by tag flags: MatchesFilter gathers the flags from the object's base object,
 * or from the object itself when that is null, masks them and compares the result with Value;
 * Clone and GetFilterAsString carry the same mask and value.
 */
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Chooses the tags whose flags (TagFlags), masked, have the value given.</summary>
	public class TagFlagFilter : IMemberSelectorFilter
	{
		public TagFlagFilter(int mask, int value)
		{
			this.Mask = mask;
			this.Value = value;
		}

		public int Mask { get; }

		public int Value { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			return hmiObject != null && ((int)FlagsOf(hmiObject.BaseHmiObject ?? hmiObject) & this.Mask) == this.Value;
		}

		public string GetFilterAsString()
		{
			return "(TagFlags & " + this.Mask + ") = " + this.Value;
		}

		public object Clone()
		{
			return new TagFlagFilter(this.Mask, this.Value);
		}

		private static TagFlags FlagsOf(object tag)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(tag);
			TagFlags flags = TagFlags.None;
			foreach (TagFlags flag in new[] { TagFlags.IsArray, TagFlags.IsArrayElement, TagFlags.IsStructure, TagFlags.IsStructureElement })
			{
				// Each flag is read from the property of the same name, and a missing or non-bool
				// property leaves that flag clear, so a tag with IsArray and IsStructureElement
				// true gives 1 | 8 = 9.
				if (properties[flag.ToString()]?.GetValue(tag) is bool set && set)
				{
					flags |= flag;
				}
			}
			return flags;
		}
	}
}
