using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.Target.Model;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Common.Toolbox;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The target bl factory, as its users call it.
    /// </summary>
    public interface ITargetBlFactory
    {
        IIpiTargetInstanceProxy GetTargetInstanceProxy(ObjectId objectId);
        IIpiBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject);
    }
}
