using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.DeviceData.Events;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>Bundles StorageConverters that convert expandos/objects from/to known PoCos.</summary>
    public interface IPlainTreeStorageConvertFactory
    {
        /// <summary>Creates IStorageConverter that converts between IPlainTreeStorage and expandos</summary>
        IStorageConverter<IPlainTreeStorage, PlainTreeAccessesStorageBase> CreateExpandoStorageConverter();
    }
}
