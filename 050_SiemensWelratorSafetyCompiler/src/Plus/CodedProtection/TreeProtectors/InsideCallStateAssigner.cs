/*
 * Scope object for a using block: the constructor sets IsInsideCallInstruction to the given value,
 * and Dispose sets it to false. Dispose always writes false rather than restoring the value that
 * was there before, and a null data object throws at construction.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;

    internal class InsideCallStateAssigner : IDisposable
    {
        private readonly ICommonDetectorData m_BlockDetectorData;

        public InsideCallStateAssigner(ICommonDetectorData blockDetectorData, bool isCurrentCallInstruction)
        {
            if (blockDetectorData == null)
            {
                throw new ArgumentNullException("blockDetectorData");
            }

            this.m_BlockDetectorData = blockDetectorData;
            this.m_BlockDetectorData.IsInsideCallInstruction = isCurrentCallInstruction;
        }

        public void Dispose()
        {
            this.m_BlockDetectorData.IsInsideCallInstruction = false;
        }
    }
}
