// Stands in for the Syncfusion control library's licence provider (no registry serves it). It is
// a licence service: it holds no licence and grants none, so every licence check it answers fails.
using System;
using System.ComponentModel;

namespace Syncfusion.Licensing
{
    public class FusionLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
            {
                throw new LicenseException(type, instance, "No licence is installed for " + type.FullName + ".");
            }
            return null;
        }
    }
}
