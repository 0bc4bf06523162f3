/*
 * Selects core folders that hold user data types and builds a UserDataTypeFolder around each one.
 * Both factories held by the base builder are passed on.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    // This is no FLX specific builder, even if the result might be typed different!
    internal class UserDataTypeFolderBuilder : FolderBuilder
    {
        public UserDataTypeFolderBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The folder check comes first, so IsUserDataTypeFolder only ever sees folders. Any
            // other core object is turned down with false.
            if (!FolderBuilderHelper.IsFolder(coreObject))
                return false;

            return FolderBuilderHelper.IsUserDataTypeFolder(coreObject);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Each call returns a new wrapper; nothing is cached in this builder.
            return new UserDataTypeFolder(coreObject, FailsafeObjectFactory, FomTechnicalCoreObjectsBlFactory);
        }
    }
}
