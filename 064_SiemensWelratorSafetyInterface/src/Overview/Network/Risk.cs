namespace Siemens.Welrator.Safety.Interface.Overview.Network
{
    /// <summary>
    /// The risk a <see cref="MisusePotentialAttribute"/> names.
    /// </summary>
    public enum Risk
    {
        NotUser
    }
}
