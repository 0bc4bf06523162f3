using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Names and checks the HMI objects share: the internal objects' name, settings names, and what kind of project runs.</summary>
	public static class HmiObjectConstants
	{
		/// <summary>The name of the internal objects (kept out of lists and copies).</summary>
		public const string InternalObjectName = "@Internal";

		/// <summary>The name of the setting of the container relations whose children are loaded with their container.</summary>
		public const string nameForLoadContainedObjectsContainerRelation = "LoadContainedObjectsContainerRelation";

		/// <summary>True while the project is imported (the application runs an export or import).</summary>
		/// <summary>Whether objects of the type may be reused (referred to by several objects); types marked NonReusable may not.</summary>
		public static bool IsReusableHmiType(Type hmiType)
		{
			return hmiType == null || !Attribute.IsDefined(hmiType, typeof(NonReusableAttribute), true);
		}

		public static bool IsImportProject(IContext context)
		{
			return (context?.GetService(typeof(IConfiguration)) as IConfiguration)?.IsExportImport == true;
		}

		/// <summary>True where the project is a screen module project (the application's arguments say so).</summary>
		public static bool IsScreenModuleProject(IContext context)
		{
			IConfiguration configuration = context?.GetService(typeof(IConfiguration)) as IConfiguration;
			return configuration?.OtherArgs != null && configuration.OtherArgs["ScreenModuleProject"] is bool screenModule && screenModule;
		}
	}
}
