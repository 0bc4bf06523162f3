using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base
{
    public interface ITypedObjectModelVisitor
    {
        void Visit(ITypedModelObjectStation station);
    }
}
