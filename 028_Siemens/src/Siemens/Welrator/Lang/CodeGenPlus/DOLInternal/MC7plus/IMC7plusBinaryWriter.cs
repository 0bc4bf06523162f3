using System;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Writes the MC7plus binary code of a block: it takes the block's instructions, tells the code address of the one
    /// being written, and hands the code it holds on to its output on Flush and when it is disposed.
    /// </summary>
    public interface IMC7plusBinaryWriter : IMC7plusExchange2, IMC7plusSACProvider, IDisposable
    {
        /// <summary>Writes the code taken so far to the output.</summary>
        void Flush();
    }
}
