namespace Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration
{
    /// <summary>
    /// The user management mode of a CPU (from its access control configuration).
    /// </summary>
    public interface IHwcnUmacModeProvider
    {
        UmacMode UmacMode { get; }
    }
}
