/*
 * Holds four binary parts as raw byte arrays that only code inside this assembly can reach; a
 * default value leaves every field null.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    public struct BinaryArtifacts
    {
        internal byte[] FamilyKey;
        internal byte[] Mc7PlusData;
        internal byte[] OptimizationInfoData;
        internal byte[] ClosedImmediateData;
    }
}
