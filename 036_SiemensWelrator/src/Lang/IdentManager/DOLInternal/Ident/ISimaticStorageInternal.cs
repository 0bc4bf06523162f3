using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// The simatic storage internal, as its users call it.
    /// </summary>
    public interface ISimaticStorageInternal
    {
        bool HasStructureInformation();

        int[][] GetIndexArray();
    }
}
