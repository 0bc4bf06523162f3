// Stands in for the symbol server COM type library of the controller engineering host (MELBOURNE_Lib; no
// registry serves it): which attribute of a symbol is asked for.
namespace MELBOURNE_Lib
{
    public enum NS2_AttribId
    {
        NS2_SYM_VALUE,
        NS2_ATTRIBID_VARINFO,
        NS2_ATTRIBID_ATTRIBUTES,
        NS2_ATTRIBID_RESERVED1
    }
}
