namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Read access to the loadable binary of a plus type (a user data type of a plus controller).
    /// </summary>
    public interface IPlusTypeLoadableBinaryRead
    {
    }
}
