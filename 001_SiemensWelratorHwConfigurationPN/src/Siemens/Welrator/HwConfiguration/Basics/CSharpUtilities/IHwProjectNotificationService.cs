namespace Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities
{
    /// <summary>
    /// Notifies the hardware configuration's observers of changes to the project.
    /// </summary>
    public interface IHwProjectNotificationService
    {
        /// <summary>Has the callback called when the project attribute of that name changed.</summary>
        void Register(string attributeName, System.Action onAttributeChanged);

        /// <summary>Calls no callback for the attribute any more.</summary>
        void UnRegister(string attributeName);
    }
}
