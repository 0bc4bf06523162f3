/*
 * Presents a user attribute property as a bool by converting the base property's string value with
 * IsTrue.
 */
using System;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
	internal sealed class UserAttributeBoolProperty : UserAttributeProperty
	{
		public UserAttributeBoolProperty(UiObjectMember member, string propertyName) : base(member, propertyName)
		{
		}

		public override Type PropertyType
		{
			get
			{
				return typeof(bool);
			}
		}

		public override object PropertyValue
		{
			get
			{
				// A base value that is not a string becomes null and is still passed to IsTrue.
				string text = base.PropertyValue as string;
				return text.IsTrue();
			}
		}
	}
}
