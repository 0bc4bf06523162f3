namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    public interface ICategoryBase
    {
    }
}
