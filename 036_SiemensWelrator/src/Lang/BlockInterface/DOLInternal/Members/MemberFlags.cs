namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members
{
    /// <summary>
    /// The member flags values its users tell apart.
    /// </summary>
    public enum MemberFlags
    {
    }
}
