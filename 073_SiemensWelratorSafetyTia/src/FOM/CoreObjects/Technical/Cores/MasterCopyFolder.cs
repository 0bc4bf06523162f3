/*
 * Binds the Folder base to the Master program folder type, so the folder behaviour comes from
 * Folder. MasterCopyData returns the folder's aggregated elements typed as IFObject, passing false
 * to GetAggregatedElements.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class MasterCopyFolder : Folder, IMasterCopyFolder
    {
        public MasterCopyFolder(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(coreObject, failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, FailsafeProgramFolderType.Master)
        {

        }

        /// <inheritdoc />
        public IEnumerable<IFObject> MasterCopyData => GetAggregatedElements<IFObject>(false);
    }
}
