namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// A String or WString type.
    /// </summary>
    public interface ISplStringType : ISplType
    {
    }
}
