/*
 * Compares, for each sub-part index, the usages of a library instance's external types with those
 * of the library type declaration. The check fails when the instance has extra usages outside the
 * InOut and Temp sections. Indexes with no external type on the instance are not compared.
 */
using System.Collections.Generic;
using System.Linq;

using DOLExternal = Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.ExternalTypes
{
    internal class CheckExternalTypeIdsAreEqual : ICheckExternalTypeIdsAreEqual
    {
        public bool Check(IDeclaration libInstanceDeclaration, IDeclaration libTypeDeclaration)
        {
            var libInstanceManager = libInstanceDeclaration.StorageManager.ExternalTypeInstanceManager;
            var libTypeManager = libTypeDeclaration.StorageManager.ExternalTypeInstanceManager;

            foreach (var typeToRepair in libTypeManager.ExternalTypes)
            {
                var instanceElement = libInstanceManager.GetExternalTypeRef((int)typeToRepair.SubPartIndex);

                if (instanceElement != null)
                {
                    // Works on a copy, so the instance's own usages stay untouched, and each type
                    // usage removes at most one instance usage with the same MemberID. For
                    // example, instance usages M1 Input, M2 Temp and M3 Output against type usage
                    // M1 leave M2 and M3, and M3 makes the check fail.
                    var savedUsages = new List<Core.Storage.Usage>(instanceElement.Usages);

                    foreach (var curUsage in typeToRepair.Usages)
                    {
                        var correspondingUsage = GetCorrespondingUsage(curUsage.MemberID, savedUsages);
                        if (correspondingUsage != null)
                        {
                            // Usage has been found in the saved types...
                            savedUsages.Remove(correspondingUsage);
                        }
                    }

                    foreach (var curUsage in savedUsages)
                    {
                        if (curUsage.Section != DOLExternal.Section.InOut && curUsage.Section != DOLExternal.Section.Temp)
                        {
                            // Found an unexpected usage...
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private Core.Storage.Usage GetCorrespondingUsage(PlcLanguages.Public.BlockInterface.MemberID memberId, IEnumerable<Core.Storage.Usage> usages)
        {
            return usages.FirstOrDefault(usage => usage.MemberID == memberId);
        }
    }
}
