using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Names the properties of an object that the tool bar's colour and border pickers edit (read
	/// by the picker's name: "BackColor", "ForeColor", "BorderStyle"); an empty name keeps the
	/// property of the picker's own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class ColorPropertyNamesAttribute : Attribute
	{
		public string BackColor { get; set; }

		public string ForeColor { get; set; }

		public string BorderStyle { get; set; }
	}
}
