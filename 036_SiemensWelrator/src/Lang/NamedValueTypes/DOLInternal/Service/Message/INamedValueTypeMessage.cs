namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service.Message
{
    /// <summary>
    /// A message of a named value type check.
    /// </summary>
    public interface INamedValueTypeMessage
    {
    }
}
