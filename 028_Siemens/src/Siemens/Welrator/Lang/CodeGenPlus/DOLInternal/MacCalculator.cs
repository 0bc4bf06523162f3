using Siemens.Welrator.Lang.MC7plus.Utilities;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal
{
    internal class MacCalculator : IMacCalculator
    {
        public MacCalculator() { }
    }
}
