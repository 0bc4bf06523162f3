using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Toolbox.IxsaLor
{
    /// <summary>
    /// The spl type compatibility wrapper factory, as its users call it.
    /// </summary>
    public interface ISplTypeCompatibilityWrapperFactory
    {
        ISplSwType CreateType(TypeClass type, uint number, string name);
    }
}
