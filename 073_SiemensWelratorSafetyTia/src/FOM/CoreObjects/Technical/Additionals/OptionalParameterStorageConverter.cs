/*
 * Copies an optional parameter record's type, default value, identifier reference, usage network
 * and call cross-reference IDs one to one into a plain data-contract object.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class OptionalParameterStorageConverter
    {
        public PlainOptionalParameterInformationStorage ConvertFrom(IOptionalParameterStorage source)
        {
            return new PlainOptionalParameterInformationStorage(source.ParameterType, source.DefaultValue,
                source.IdentRefId, source.NetworkIdOfUsage, source.XRefUIdOfCall, source.XRefNetIdOfCall);
        }
    }
}
