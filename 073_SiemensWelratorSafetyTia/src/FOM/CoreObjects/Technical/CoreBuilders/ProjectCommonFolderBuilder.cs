/*
 * Selects core folders that are project common folders and builds a ProjectCommonFolder around
 * each one. The new object gets the failsafe object factory and the
 * FomTechnicalCoreObjectsBlFactory kept by the base builder.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    // This is no FLX specific builder, even if the result might be typed different!
    internal class ProjectCommonFolderBuilder : FolderBuilder
    {
        public ProjectCommonFolderBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Rejecting non-folders here means IsProjectCommonFolder is never asked about an
            // object that is not a folder. Such objects yield false.
            if (!FolderBuilderHelper.IsFolder(coreObject))
                return false;

            return FolderBuilderHelper.IsProjectCommonFolder(coreObject);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new ProjectCommonFolder(coreObject, FailsafeObjectFactory, FomTechnicalCoreObjectsBlFactory);
        }
    }
}
