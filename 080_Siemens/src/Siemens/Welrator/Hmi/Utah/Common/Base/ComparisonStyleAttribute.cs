using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How the object comparison compares objects of a class, and which of its members (a list
	/// separated by ';') it leaves out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class ComparisonStyleAttribute : Attribute
	{
		public ComparisonStyleAttribute(ComparisonStyles style, string excludedMembers)
		{
			this.Style = style;
			this.ExcludedMembers = (excludedMembers ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public ComparisonStyles Style { get; }

		public string[] ExcludedMembers { get; }
	}
}
