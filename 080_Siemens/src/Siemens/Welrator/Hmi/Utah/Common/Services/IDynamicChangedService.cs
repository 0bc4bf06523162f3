using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Tells the property view of changes to the dynamics (animations, event scripts) of objects.
	/// </summary>
	public interface IDynamicChangedService
	{
		event EventHandler<DynamicChangedArgs> DynamicChanged;
		event EventHandler<DynamicEnabledChangedArgs> DynamicEnabledChanged;
		event EventHandler<DynamicRequestToChangePropertySheetCategoryArgs> DynamicRequestToChangePropertySheetCategory;
		event EventHandler<DynamicRequestsUpdateArgs> DynamicRequestsUpdate;
	}
}
