/*
 * Declares access to a CPU's tags and user constants: tags by UDT name, all tags, and user
 * constants per CPU or per tag table.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.TagService
{
    internal interface ISafetyTagService
    {
        /// <summary>
        /// returnOnlyUsedTags narrows the result to tags in use; this and GetAllTags are marked
        /// obsolete for the legacy resolver.
        /// </summary>
        [System.Obsolete("The method is marked as 'obsolete' because of using the Legacy CoreObjectResolver from SPL")]
        IEnumerable<ICoreObject> GetTagsByUDTName(ICoreObject targetCoreObject, string udtName, bool returnOnlyUsedTags);

        IEnumerable<IUserConstant> GetAllUserConstants(IUnspecificCpu targetCoreObject);

        IEnumerable<IUserConstant> GetUserConstants(ITagtable tagTable);

        [System.Obsolete("The method is marked as 'obsolete' because of using the Legacy CoreObjectResolver from SPL")]
        IEnumerable<ITag> GetAllTags(IUnspecificCpu targetCoreObject);
    }
}
