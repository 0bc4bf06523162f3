using System.Reflection;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Loads the assemblies of the program's parts.
	/// </summary>
	public static class UtahAssemblyResolver
	{
		/// <summary>The assembly of the file (loaded once; a later call gives the loaded one).</summary>
		public static Assembly LoadFromAssemblyPath(string assemblyPath)
		{
			return Assembly.LoadFrom(assemblyPath);
		}
	}
}
