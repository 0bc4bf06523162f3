/*
 * Matches tag table folders among core objects and wraps each one in a TagtableFolder. The wrapper
 * receives the failsafe object factory and the FomTechnicalCoreObjectsBlFactory.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    // builds FLX TagtableFolders
    // This is no FLX specific builder, even if the result might be typed different!
    internal class TagtableFolderBuilder : FolderBuilder
    {
        public TagtableFolderBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Unlike the other folder builders in this set, there is no separate IsFolder check
            // first, so IsTagtableFolder alone decides the match.
            return FolderBuilderHelper.IsTagtableFolder(coreObject);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new TagtableFolder(coreObject, FailsafeObjectFactory, FomTechnicalCoreObjectsBlFactory);
        }
    }
}
