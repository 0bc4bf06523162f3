using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks a property whose value is typed with a given input method mode and keyboard layout
	/// (e.g. a password: no input method, a Latin keyboard); the editors switch to them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RequiredKeyboardAndImeModeAttribute : Attribute
	{
		public RequiredKeyboardAndImeModeAttribute(ImeMode requiredImeMode, string requiredKeyboardLayoutName)
		{
			this.RequiredImeMode = requiredImeMode;
			this.RequiredKeyboardLayoutName = requiredKeyboardLayoutName;
		}

		public ImeMode RequiredImeMode { get; }

		/// <summary>The name of the keyboard layout (e.g. "00000409"); null keeps the current one.</summary>
		public string RequiredKeyboardLayoutName { get; }
	}
}
