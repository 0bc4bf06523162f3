namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using System.IO;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    /// <summary>
    /// Writes a block's code to its output and its long immediate values to its table.
    /// </summary>
    internal class BinWriter : IMC7plusBinaryWriter
    {
        private Stream m_CodeOutput;
        private ImmediateLongTable m_ImmLongOutput;

        public BinWriter(Stream codeOutput, ImmediateLongTable immLongOutput)
        {
            m_CodeOutput = codeOutput;
            m_ImmLongOutput = immLongOutput;
        }
    }
}
