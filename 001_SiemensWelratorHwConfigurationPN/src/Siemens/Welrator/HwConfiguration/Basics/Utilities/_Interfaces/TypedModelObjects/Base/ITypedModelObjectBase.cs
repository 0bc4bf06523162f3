using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base
{
    /// <summary>An object of the hardware model seen through its business logic service (a typed model object).</summary>
    public interface ITypedModelObjectBase : System.IDisposable
    {
        string Name { get; }

        ObjectId CoreID { get; }

        ICoreObject CoreObject { get; }

        IConfigObject ConfigObject { get; }
    }
}
