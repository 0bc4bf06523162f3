/*
 * Enum of four values, numbered 0 to 3 in declaration order.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public enum ConnectedBlockNrTypeBlockNrType
    {
        IDB_NR,
        FBFC_NR,
        GLOBDB_NR,
        OWN_IDB_NR
    }
}
