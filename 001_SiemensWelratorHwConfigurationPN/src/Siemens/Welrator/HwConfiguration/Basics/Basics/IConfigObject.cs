namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A configuration object; <see cref="IConfigBase.ConfigObject"/> gives the object as this interface.</summary>
    public interface IConfigObject : IConfigBase
    {
    }
}
