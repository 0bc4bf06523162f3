/*
 * Classifies core objects as folders and as specific kinds of folder, and keeps no state. The
 * folder test checks the object's type. Most specific tests share a helper that casts to
 * IBrowsable and matches an ordinal suffix of the browsable type name. The tag table test instead
 * requires a folder and matches a prefix of the subtype attribute.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class FolderBuilderHelper : IFolderBuilderHelper
    {
        /// <summary>
        /// IsFolder - evaluates if the given ICoreObject is a folder object
        /// </summary>
        /// <param name="coreObject">IObjectFrame.Interfaces.ICoreObject</param>
        /// <returns>bool</returns>
        public bool IsFolder(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            return coreObject.IsTypeOf(typeof(FolderData));
        }

        public bool IsProgramFolder(ICoreObject coreObject)
        {
            return IsBrowsableType(coreObject, ".ProgramBlocksFolder");
        }

        public bool IsSoftwareUnitsFolder(ICoreObject coreObject)
        {
            return IsBrowsableType(coreObject, ".ProgramUnitsFolder");
        }

        public bool IsUserDataTypeFolder(ICoreObject coreObject)
        {
            // Without a leading dot, this suffix also matches when no separator comes before it.
            return IsBrowsableType(coreObject, "ControllerDataTypeFolder");
        }

        public bool IsProjectCommonFolder(ICoreObject coreObject)
        {
            return IsBrowsableType(coreObject, ".CommonDataFolder");
        }

        public bool IsTagtableFolder(ICoreObject coreObject)
        {
            // IsFolder runs first, so a null object throws and a non-folder returns false before
            // its attributes are read.
            return IsFolder(coreObject)
                   && coreObject.GetCoreAttributes(true).Subtype.StartsWith("ControllerTagsFolder",
                       StringComparison.Ordinal);
        }

        public bool IsMasterCopyFolder(ICoreObject coreObject)
        {
            return IsBrowsableType(coreObject, "LibraryMasterCopySystemFolder");
        }

        private bool IsBrowsableType(ICoreObject coreObject, string typeName)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // An object that is not browsable yields false; only null throws.
            var browsable = coreObject as IBrowsable;
            if (browsable == null)
            {
                return false;
            }

            var browsableType = browsable.GetBrowsableType();

            // Ordinal, hence case-sensitive: a name ending in ".ProgramBlocksFolder" passes the
            // program folder test, while one ending in ".programblocksfolder" fails.
            return browsableType.TypeName.EndsWith(typeName, StringComparison.Ordinal);
        }
    }
}
