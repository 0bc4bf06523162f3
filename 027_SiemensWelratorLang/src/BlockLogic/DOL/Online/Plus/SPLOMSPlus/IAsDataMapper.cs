namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus
{
    /// <summary>
    /// The as data mapper, as its users call it.
    /// </summary>
    public interface IAsDataMapper
    {
        /// <summary>The object of the AS object model the mapper reads and writes.</summary>
        Siemens.Automation.OMSPlus.Managed.Object AsObject { get; }
    }
}
