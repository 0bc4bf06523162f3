/*
 * Matches core objects that are folders and, among those, master copy folders. Each match is
 * wrapped in a MasterCopyFolder that gets both the failsafe object factory and the
 * FomTechnicalCoreObjectsBlFactory from the base builder.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    // This is no FLX specific builder, even if the result might be typed different!
    internal class MasterCopyFolderBuilder : FolderBuilder
    {
        public MasterCopyFolderBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }
        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The generic folder test runs first, so IsMasterCopyFolder is only asked about
            // objects already known to be folders. Any non-folder is rejected here with false.
            if (!FolderBuilderHelper.IsFolder(coreObject))
                return false;

            return FolderBuilderHelper.IsMasterCopyFolder(coreObject);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new MasterCopyFolder(coreObject, FailsafeObjectFactory, FomTechnicalCoreObjectsBlFactory);
        }
    }
}
