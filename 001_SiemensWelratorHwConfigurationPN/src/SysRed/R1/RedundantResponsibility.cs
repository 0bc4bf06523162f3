namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    /// <summary>
    /// Defines the redundant responsibility, which means it clearly tells if the the
    /// DDC is assigned to a redundant partner or not.
    /// E.g. RedundantResponsibility.None if it is not assigned, RedundantResponsibility.LeadingRedundantPartner
    /// if it is assigned to a leading PLC and RedundantResponsibility.RedundantPartner if it is assigned to a
    /// slave PLC.
    /// </summary>
    public enum RedundantResponsibility
    {
        /// <summary>
        /// None is the first member, so an unset value means not assigned.
        /// </summary>
        None,
        LeadingRedundantPartner,
        RedundantPartner
    }
}
