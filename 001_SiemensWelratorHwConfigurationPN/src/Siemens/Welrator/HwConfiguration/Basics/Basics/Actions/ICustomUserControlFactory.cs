namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Creates the user control an ACF shows on a property page being edited (found by the factory's service
    /// id): the control for the object, placed into the edit action's page.
    /// </summary>
    public interface ICustomUserControlFactory
    {
        void CreateUserControl(IEditActionData editActionData, IConfigBase configObject);
    }
}
