using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    public interface IObjectCheck
    {
        /// <summary>
        /// encapsulate the check and repair logic of an object. 
        /// </summary>
        IEnumerable<TypeId> Responsibilities { get; }

        /// <summary>
        /// check and fix, for action attribute: check, repair or both
        /// </summary>
        CheckResult CheckObject(ICoreObject objectToCheck);
    }
}
