namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IndependentFragments
{
    /// <summary>
    /// Takes the independent fragments of a block's code: groups, sequences, parallel parts, hints and long jumps.
    /// </summary>
    public interface IExchanger
    {
        void Group(uint firstCodeAddress, uint lastCodeAddress);
        void BeginSequence(uint count, uint firstCodeAddress, uint lastCodeAddress);
        void EndSequence();
        void BeginParallel(uint count);
        void EndParallel();
        void TISHint(uint codeAddress, bool t, bool r);
        void TISSequence(uint firstCodeAddress, uint lastCodeAddress);
        void LongJump(uint codeAddress);
    }
}
