using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.Utils;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The version information the version store lists (its tree's nodes): of the operating system, and of the
	/// program's assemblies loaded from the program's folder: their products, each assembly as a component, and the
	/// HMI assemblies (this one and those built on it) as files. A service of the snap-in context: the service
	/// container registers it under IVersionInfoService (its name with an I).
	/// </summary>
	public class VersionInfoService : IVersionInfoService
	{
		/// <summary>The progress bar shown while the assemblies are listed; closed once they are.</summary>
		private SimpleProgressBar progressBar;

		/// <summary>Shows a progress bar (through the context's event manager, where it has one) until the assemblies are listed.</summary>
		public void ActivateProgressBar(IContext context)
		{
			if (context?.GetService(typeof(IEventManager)) is IEventManager)
			{
				progressBar = new SimpleProgressBar("VersionInfo", context);
				progressBar.Show();
			}
		}

		/// <summary>Each of the program's assemblies: its name, version, file version and product version.</summary>
		public ArrayList GetComponentVersionInfos()
		{
			var infos = new ArrayList();
			foreach (Assembly assembly in ProgramAssemblies())
			{
				infos.Add(new ComponentVersionInfo { Name = assembly.GetName().Name, Version = assembly.GetName().Version.ToString(), Release = FileVersion(assembly), ReleaseNumber = ProductVersion(assembly) });
			}
			return infos;
		}

		/// <summary>The products the program's assemblies belong to, with the versions of the first assembly of each.</summary>
		public ArrayList GetProductVersionInfos()
		{
			var infos = new ArrayList();
			foreach (IGrouping<string, Assembly> product in ProgramAssemblies().GroupBy(a => a.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? a.GetName().Name))
			{
				Assembly assembly = product.First();
				infos.Add(new ProductVersionInfo { Name = product.Key, Version = assembly.GetName().Version.ToString(), Release = FileVersion(assembly), ReleaseNumber = ProductVersion(assembly) });
			}
			return infos;
		}

		/// <summary>The operating system, whether it is a 64-bit one, and the runtime the program runs on.</summary>
		public ArrayList GetOSVersionInfo()
		{
			return new ArrayList
			{
				new OSVersionInfo { Name = "Operating system", Description = Environment.OSVersion.VersionString },
				new OSVersionInfo { Name = "64-bit operating system", Description = Environment.Is64BitOperatingSystem.ToString(CultureInfo.InvariantCulture) },
				new OSVersionInfo { Name = "Runtime", Description = Environment.Version.ToString() },
			};
		}

		/// <summary>The HMI assemblies (this one and the program's assemblies that reference it) as files: name, version, creation time and size.</summary>
		public ArrayList GetUtahAssemblyVersionInfo()
		{
			var infos = new ArrayList();
			AssemblyName utah = typeof(VersionInfoService).Assembly.GetName();
			foreach (Assembly assembly in ProgramAssemblies().Where(a => a.GetName().Name == utah.Name || a.GetReferencedAssemblies().Any(r => r.Name == utah.Name)))
			{
				var file = new FileInfo(assembly.Location);
				infos.Add(new AssemblyVersionInfo { Name = file.Name, Version = assembly.GetName().Version.ToString(), CreationTime = file.CreationTime.ToString(CultureInfo.InvariantCulture), Size = file.Length.ToString(CultureInfo.InvariantCulture) });
			}
			if (progressBar != null)
			{
				progressBar.Close();
				progressBar = null;
			}
			return infos;
		}

		/// <summary>The assemblies loaded from the program's folder, by name.</summary>
		private static Assembly[] ProgramAssemblies()
		{
			string folder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location) && string.Equals(Path.GetDirectoryName(Path.GetFullPath(a.Location)), folder.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
				.OrderBy(a => a.GetName().Name, StringComparer.OrdinalIgnoreCase).ToArray();
		}

		private static string FileVersion(Assembly assembly) => FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion ?? string.Empty;

		private static string ProductVersion(Assembly assembly) => assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? string.Empty;
	}
}
