using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// The type system's predefined types.
    /// </summary>
    internal sealed class SplCommonTypes : ISplCommonTypes
    {
        /// <summary>The type where none is known: type class Undef, the undefined runtime id.</summary>
        public ISplType Undef { get; } = new SplType(TypeClass.Undef, (uint)RId2.Undef, TypeClass.Undef.AsString());
    }
}
