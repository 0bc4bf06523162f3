/*
 * Removes the failsafe system blocks from a list of objects to load by changing the list that is
 * passed in.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.LoadService.Upload
{
    internal interface IUploadHandler
    {
        void RemoveFailsafeSystemBlocks(IList<ICoreObject> objects2Load);
    }
}
