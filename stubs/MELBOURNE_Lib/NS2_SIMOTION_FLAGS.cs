// Stands in for the symbol server COM type library of the controller engineering host (MELBOURNE_Lib; no
// registry serves it): the scope flags of a symbol's attributes (a unit's global variable, a reference to
// a global one).
namespace MELBOURNE_Lib
{
    public enum NS2_SIMOTION_FLAGS
    {
        NS2_SIMOTION_FLAG_SGLOBAL = 1,
        NS2_SIMOTION_FLAG_GLOBALREF = 2
    }
}
