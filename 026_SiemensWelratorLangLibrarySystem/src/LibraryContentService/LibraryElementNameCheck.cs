/*
 * Reports whether a library element name is already taken by asking the resource manager for a
 * type Guid in the user-defined and system namespaces.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using PlcFamily = Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums.PlcFamily;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal class LibraryElementNameCheck : ILibraryElementNameCheck
    {
        readonly ILCSResourceManagerPrivate m_MyLcsResourceManager;

        public LibraryElementNameCheck(ILCSResourceManagerPrivate myLcsResourceManager)
        {
            m_MyLcsResourceManager = myLcsResourceManager ?? throw new ArgumentNullException(nameof(myLcsResourceManager));
        }
        
        public bool LibraryElementExists(string name)
        {
            // Both lookups pass only the S7_1500 family name, as a string.
            var plcFamilyStr = PlcFamily.S7_1500.ToString();
            var typeGuid = m_MyLcsResourceManager.GetTypeGuidByName(name, plcFamilyStr, LibraryElementNamespace.UserDefined);
            var systemTypeGuid = m_MyLcsResourceManager.GetTypeGuidByName(name, plcFamilyStr, LibraryElementNamespace.System);

            // A match in either namespace counts as existing, so only two empty Guids mean the
            // name is free.
            return typeGuid != Guid.Empty || systemTypeGuid != Guid.Empty;
        }
    }
}
