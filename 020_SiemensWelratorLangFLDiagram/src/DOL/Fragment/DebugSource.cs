/*
 * Names the sources a debug value can come from; NONE is first, so it is the enum's default value.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fragment
{
    internal enum DebugSource
    {
        NONE,
        RLO,
        STA,
        ACCU1,
        ACCU2,
        AR1,
        AR2,
        DB1,
        DB2
    }
}
