// Stands in for the symbol server COM type library of the controller engineering host (MELBOURNE_Lib; no
// registry serves it): the registration of symbol change callbacks, a face of the same handler.
namespace MELBOURNE_Lib
{
    public interface IRegisterCallback2
    {
    }
}
