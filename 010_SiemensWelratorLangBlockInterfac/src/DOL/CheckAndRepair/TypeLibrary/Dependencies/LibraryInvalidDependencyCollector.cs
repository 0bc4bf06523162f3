using System.Collections.Generic;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies
{
    /// <summary>
    /// Collects external types inside a library whose stored part is not one of the expected
    /// dependency roots.
    /// </summary>
    internal class LibraryInvalidDependencyCollector : IInvalidDependencyCollector
    {
        public List<System.Tuple<Core.Storage.IExternalType, Core.Storage.IXmlPartRoot>> GetInvalidDependencies(
            Core.Storage.IXmlPartRoot root, PEDictionary<ICoreObject, ICoreObject> depRoots)
        {
            var result = new List<System.Tuple<Core.Storage.IExternalType, Core.Storage.IXmlPartRoot>>();

            foreach (var curExtType in root.ExternalTypeInstanceManager.ExternalTypes)
            {
                var xmlPart = curExtType.GetSubPart(false);
                // Remove both tests membership and consumes the entry, so a root can vouch for
                // only one external type. Whatever remains in depRoots afterwards is unused.
                if (xmlPart != null && depRoots.Remove(xmlPart.PartCoreObject))
                {
                    // Dependent root found ..
                    continue;
                }

                // No dependency found...
                // Check if the external type is external (library or external source)
                if (curExtType.LibRef == null)
                {
                    // It is not a library type -> No correct dependencies found...
                    result.Add(Misc.MakeTuple(curExtType, xmlPart));
                }
            }

            return result;
        }
    }
}
