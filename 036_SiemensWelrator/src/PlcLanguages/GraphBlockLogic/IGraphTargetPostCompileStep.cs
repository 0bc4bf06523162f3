/*
 * Runs follow-up actions after compiling a target, given its core object, the selected objects and
 * a message path factory.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    public interface IGraphTargetPostCompileStep
    {
        void DoPostCompileActions(ICoreObject targetCoreObject, IList<ICoreObject> selectedObjects, IMessagePathFactory messagePathFactory);
    }
}
