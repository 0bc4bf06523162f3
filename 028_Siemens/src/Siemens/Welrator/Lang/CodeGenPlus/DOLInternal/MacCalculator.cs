using System;
using Siemens.Welrator.Lang.MC7plus.Utilities;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal
{
    internal class MacCalculator : IMacCalculator
    {
        public MacCalculator() { }

        /// <summary>The MAC is computed by native code of the device family's key handling that the tree does not hold.</summary>
        public byte[] CalcMac(object targetInfo, byte[] data)
        {
            throw new NotSupportedException("The native MAC calculation is not available");
        }
    }
}
