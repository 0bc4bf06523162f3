/*
 * Bundles three byte arrays; because this is a struct, copying it copies the references, so the
 * copies share the same arrays.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    public struct CommonBinaryArtifacts
    {
        internal byte[] ImmediateLongTable;
        internal byte[] OwnSignature;
        internal byte[] CalleeList;
    }
}
