/*
 * Chooses which version's core object represents a library type for export: with exactly one
 * version it uses the highest version, otherwise the default version. Both paths resolve the
 * object through VersionCoreObjectProviderForExport.
 */
using System;
using System.Linq;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal class TypeCoreObjectProviderForExport
	{
		internal ICoreObject GetMainVisiblePart(ITypeObject type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			// Zero versions, like two or more, takes the default-version path.
			ICoreObject result = (type.GetVersions().ToList().Count != 1) ? GetMainVisiblePartForDefaultVersion(type) : VersionCoreObjectProviderForExport.GetRequiredCoreObjectForExport(type.GetMaxVersion());
			return result;
		}

		private ICoreObject GetMainVisiblePartForDefaultVersion(ITypeObject type)
		{
			// The returned bool is not checked; whatever the out parameter holds is passed to the
			// provider.
			type.TryGetDefaultVersion(out IVersionObject version);
			return VersionCoreObjectProviderForExport.GetRequiredCoreObjectForExport(version);
		}
	}
}
