/*
 * Answers address reads and address creation for a module by delegating to AddressUtility.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>The addresses of modules as the address objects linked to them hold them (see <see cref="AddressUtility"/>).</summary>
    internal sealed class AddressDataAccessService : IAddressInternalDataAccessService
    {
        /// <summary>
        /// Inputs come before outputs, each ordered by start byte; a null module gives an empty
        /// sequence.
        /// </summary>
        public IEnumerable<IPropertyContainer> GetAddresses(ICoreObject module)
        {
            return AddressUtility.GetAllAddresses(module);
        }

        /// <summary>
        /// A null module gives null, not an exception; the new address starts at byte -1, which
        /// IsAddressFree never counts as free.
        /// </summary>
        public IPropertyContainer CreateAddress(ICoreObject module, IoType ioType)
        {
            return module == null ? null : AddressUtility.CreateAddressContainer(module, ioType, -1, 0, 0, 0);
        }
    }
}
