using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks a colour property with the colours it accepts.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class ComplexColorTypeAttribute : Attribute
	{
		public ComplexColorTypeAttribute(ComplexColorType complexColorType)
		{
			this.ComplexColorType = complexColorType;
		}

		public ComplexColorType ComplexColorType { get; }
	}
}
