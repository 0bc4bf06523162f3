namespace Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject
{
    /// <summary>
    /// The domain object of a hardware target (a PLC) that a core object stands for; found through the
    /// domain object providers by its type.
    /// </summary>
    public interface IHwTarget
    {
    }
}
