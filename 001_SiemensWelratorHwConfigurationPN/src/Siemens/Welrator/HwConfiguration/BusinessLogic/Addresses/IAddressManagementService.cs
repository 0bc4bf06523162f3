namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>Verifies and assigns the addresses of modules.</summary>
    public interface IAddressManagementService
    {
        /// <summary>Verifies the addresses the set asks for and puts the result into it.</summary>
        void VerifyAddress(IAddressVerificationSet addressVerificationSet);
    }
}
