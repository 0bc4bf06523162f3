using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.ArrayLength;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    /// <summary>
    /// Key keeper with no state of its own; it only implements IKeyKeeper.
    /// </summary>
    public class KeyKeeper : IKeyKeeper
    {
        public KeyKeeper() { }
    }
}
