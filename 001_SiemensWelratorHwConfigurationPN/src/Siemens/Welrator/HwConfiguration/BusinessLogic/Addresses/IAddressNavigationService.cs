using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>The IO addresses below a device or controller: per hardware object, the property containers of its addresses.</summary>
    public interface IAddressNavigationService
    {
        /// <summary>The addresses of the io type below the object (restricted to the given objects; null: all).</summary>
        IDictionary<ObjectId, IEnumerable<IPropertyContainer>> GetAddressees(ICoreObject parent, IoType ioType, IEnumerable<ICoreObject> restrictTo = null);

        /// <summary>The addresses of the address range below the object (restricted to the given objects; null: all).</summary>
        IDictionary<ObjectId, IEnumerable<IPropertyContainer>> GetAddressees(ICoreObject parent, SimaticAddressRange addressRange, IEnumerable<ICoreObject> restrictTo);
    }
}
