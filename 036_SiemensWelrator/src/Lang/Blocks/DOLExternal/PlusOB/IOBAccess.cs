namespace Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB
{
    /// <summary>
    /// The obaccess, as its users call it.
    /// </summary>
    public interface IOBAccess
    {
    }
}
