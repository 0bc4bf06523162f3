namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>Makes the sets of data an address verification works on.</summary>
    public interface IAddressVerificationSetFactory
    {
        IAddressVerificationSet GetInstance();
    }
}
