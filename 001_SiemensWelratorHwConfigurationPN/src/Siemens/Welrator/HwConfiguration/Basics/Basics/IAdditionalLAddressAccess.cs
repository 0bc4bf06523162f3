namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The part (ACF) of a hardware object that gives it an L address (hardware identifier) in addition to its own.</summary>
    public interface IAdditionalLAddressAccess
    {
        /// <summary>The additional L address of the object; 0 where it has none.</summary>
        long GetAddress(IConfigBase configObject);
    }
}
