namespace Siemens.Welrator.Hwcn.Basics.CsiInterop
{
    /// <summary>
    /// Provides the default columns of an object picker.
    /// </summary>
    public interface IDefaultColumnsProvider
    {
    }
}
