/*
 * Supplies a do-nothing RemoveFailsafeSystemBlocks that handlers override when they need to filter
 * the load list.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.LoadService.Upload
{
    internal abstract class UploadHandlerBase : IUploadHandler
    {
        public virtual void RemoveFailsafeSystemBlocks(IList<ICoreObject> objects2Load)
        {
        }
    }
}
