/*
 * Enum of twelve block kinds, numbered 0 to 11 in declaration order because no values are given.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public enum BlockInfoTypeFBlockType
    {
        FCompilerBlock,
        FControlBlock,
        FDiagnosticBlock,
        FDriverBlock,
        FGlobDB,
        FImageBlock,
        FLibProxyBlock,
        FLibProxySourceBlock,
        FRTGCOMBlock,
        FReceiveBlock,
        FSendBlock,
        FUserBlock
    }
}
