// Stands in for the symbol server COM type library of the controller engineering host (MELBOURNE_Lib; no
// registry serves it): the symbol information of the controller's variables, asked for by symbol name.
namespace MELBOURNE_Lib
{
    public interface INSInfo2
    {
        void GetDescription(string symbolName, object context, int attributeCount, NS2_AttribId[] attributeIds, ref object valueCount, ref object values);
    }
}
