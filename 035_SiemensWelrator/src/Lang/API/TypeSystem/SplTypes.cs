/*
 * Static entry points that load the SPL type system and a type converter through the working
 * context's DlcManager and return the shared compatibility wrapper factory.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Messages;
using Siemens.Welrator.Lang.Toolbox.IxsaLor;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Lang.API.TypeSystem
{

	/// <summary>
	/// Exchange point for SplTypeSystem. Note: used by tests
	/// </summary>
	[PublicUse]
	public static class SplTypes
	{
		public static ISplTypeSystem GetTypeSystem(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}

			// Loads the component by its fully qualified type name; the explicit cast throws
			// InvalidCastException if the loaded object is not an ISplTypeSystem.
			return (ISplTypeSystem)workingContext.DlcManager.Load("Siemens.Simatic.Lang.Types.DOL.TypeSystem.SplTypeSystem", true);
		}

		public static ISplTypeCompatibilityWrapperFactory GetCompatibilityWrapperFactory()
		{
			return SplTypeCompatibilityWrapperFactory.Instance;
		}

		public static ISplTypeConverter CreateTypeConverter(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}

			// The converter factory is loaded the same way, and a converter is requested from it
			// on every call.
			ISplTypeConverterFactory splTypeConverterFactory = (ISplTypeConverterFactory) workingContext.DlcManager.Load("Siemens.Simatic.Lang.Types.DOL.TypeSystem.SplTypeConverterFactory", true);
			return splTypeConverterFactory.CreateConverter();
		}
	}

}
