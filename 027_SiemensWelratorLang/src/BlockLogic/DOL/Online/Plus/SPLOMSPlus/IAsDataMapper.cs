namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus
{
    /// <summary>
    /// The as data mapper, as its users call it.
    /// </summary>
    public interface IAsDataMapper
    {
    }
}
