namespace Siemens.Welrator.HwConfiguration.Basics.Planning
{
    /// <summary>
    /// A value a module requires of the slots it is plugged into (e.g. the ranges a GSD submodule fits).
    /// </summary>
    public interface IRequiredValueInfo
    {
    }
}
