namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The version of the engineering a context runs in.
	/// </summary>
	public interface IVersionInfo
	{
		/// <summary>The product name with its version.</summary>
		string ProductName { get; }
		/// <summary>The product name without a version.</summary>
		string ProductNameCommon { get; }
		string EditionName { get; }
		System.Version Version { get; }
		/// <summary>The version as the user sees it ("V" major.minor), with the build number where asked for.</summary>
		string VersionString(bool withBuild);
		/// <summary>The version with its build number, and the revision number where asked for.</summary>
		string VersionStringInternal(bool withRevision = false);
		/// <summary>The product name of the version the given number of major versions before this one.</summary>
		string GetProductNameVersionBefore(int amountOfVersionsBefore);
	}
}
