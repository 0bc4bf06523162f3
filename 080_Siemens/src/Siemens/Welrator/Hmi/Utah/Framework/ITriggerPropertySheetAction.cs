using System;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A selected object that tells the property view which category to show, and when that
	/// changes.
	/// </summary>
	public interface ITriggerPropertySheetAction
	{
		string ActiveCategory { get; }
		event EventHandler ActiveCategoryChanged;
	}
}
