/*
 * Wraps folder core objects in Folder instances tagged with a FailsafeProgramFolderType. Folder
 * recognition is delegated to the FolderBuilderHelper taken from the business-logic factory. The
 * folder type comes from matching the end of the object's Subtype attribute against the names of
 * the enum's members.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FolderBuilder : FailsafeCoreObjectBuilder
    {
        public FolderBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
                                : base(failsafeObjectFactory,
                                         fomTechnicalCoreObjectsBlFactory)
        {
        }

        /// <summary>
        /// The helper is read from the factory on every access rather than stored in the builder.
        /// </summary>
        protected IFolderBuilderHelper FolderBuilderHelper { get { return FomTechnicalCoreObjectsBlFactory.FolderBuilderHelper; } }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return FolderBuilderHelper.IsFolder(coreObject);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            var folderType = GetFolderType(coreObject);
            IFObject fFolder = new Folder(coreObject, 
                                          FailsafeObjectFactory, 
                                          FomTechnicalCoreObjectsBlFactory, 
                                          folderType);
            return fFolder;
        }

        private FailsafeProgramFolderType GetFolderType(ICoreObject coreObject)
        {
            var folderSubType = coreObject.GetCoreAttributes(true).Subtype;
            // Enum.GetValues yields members ordered by underlying value, and FirstOrDefault takes
            // the first member whose name ends the subtype. For example, with a member named M,
            // the subtype "Prefix.M" yields M. If nothing matches, the enum's zero default is
            // returned, and when one member name is a suffix of another, the member with the lower
            // value wins.
            var folderType = FolderTypes.FirstOrDefault(t => folderSubType.EndsWith(t.ToString()));
            return folderType;
        }

        private IEnumerable<FailsafeProgramFolderType> FolderTypes { get { return System.Enum.GetValues(typeof(FailsafeProgramFolderType)).Cast<FailsafeProgramFolderType>(); } }
    }
}
