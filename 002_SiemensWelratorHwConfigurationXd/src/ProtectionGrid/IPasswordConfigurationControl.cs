namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// The control that edits a password of the protection grid.
    /// </summary>
    internal interface IPasswordConfigurationControl
    {
    }
}
