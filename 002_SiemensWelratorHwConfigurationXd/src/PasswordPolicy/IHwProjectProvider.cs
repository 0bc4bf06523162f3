namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// Gives the hardware configuration's part of the open project.
    /// </summary>
    internal interface IHwProjectProvider
    {
        /// <summary>The project's part; null when no project is open.</summary>
        IHwProject Create();
    }
}
