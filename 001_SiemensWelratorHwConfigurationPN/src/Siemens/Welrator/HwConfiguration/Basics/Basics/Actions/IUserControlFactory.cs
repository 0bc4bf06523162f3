namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// Makes the user controls of the ids it knows (a DLC named in the meta data's "UserControls"); null for another id.
    /// </summary>
    public interface IUserControlFactory
    {
        object CreateUserControl(string userControlId);
    }
}
