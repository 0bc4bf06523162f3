using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// When the service container starts a service, per kind of project (one attribute per
	/// target): immediately, on conditions, delayed, manually or never, and which permission it
	/// needs. Services without the attribute start by default.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
	public class StartupAttribute : Attribute
	{
		[Flags]
		public enum StartupOptions
		{
			Default = 0,
			StartupOptionsImmediate = 1,
			Immediate = StartupOptionsImmediate,
			StartupOptionsImmediateConditional = 1 << 1,
			ImmediateDependingOnConditions = StartupOptionsImmediateConditional,
			StartupOptionsDelayed = 1 << 2,
			StartupOptionsManual = 1 << 3,
			StartupOptionsDisabled = 1 << 4,
			StartupOptionsImmediatelyAfterSplash = 1 << 5,
			BasicServices = 1 << 6,
			GlobalOnly = 1 << 7,
			HasToBeLoadedBefore = 1 << 8,
			LoadRuntimeSettings = 1 << 9,
			LoggedIn = 1 << 10,
			NoCreation = 1 << 11,
			NoDeletion = 1 << 12,
			PermissionRequired = 1 << 13,
			ProjectCreation = 1 << 14,
			ProjectOpen = 1 << 15,
			RegisterRuntimeSettings = 1 << 16,
			SimplePropertiesAreVisible = 1 << 17,
			ValidateBase = 1 << 18
		}

		public StartupAttribute(ProjectTargets projectTarget, StartupOptions options)
		{
			this.ProjectTarget = projectTarget;
			this.Options = options;
		}

		public ProjectTargets ProjectTarget { get; }

		public StartupOptions Options { get; }

		/// <summary>
		/// The service type the class is registered under, where not its own.
		/// </summary>
		public string ServiceTypeName { get; set; }

		/// <summary>
		/// The permission the service needs before it starts.
		/// </summary>
		public string PermissionTypeName { get; set; }

		/// <summary>
		/// The service that checks that permission.
		/// </summary>
		public string PermissionCheckerTypeName { get; set; }
	}
}
