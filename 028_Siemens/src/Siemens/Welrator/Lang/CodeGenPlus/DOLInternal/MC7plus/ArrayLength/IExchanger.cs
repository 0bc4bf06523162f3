namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.ArrayLength
{
    /// <summary>
    /// Takes the array lengths of a block.
    /// </summary>
    public interface IExchanger
    {
        /// <summary>The number of array elements the instruction at the code address works on.</summary>
        void AddArrayElementCount(uint codeAddress, int arrayElements);
    }
}
