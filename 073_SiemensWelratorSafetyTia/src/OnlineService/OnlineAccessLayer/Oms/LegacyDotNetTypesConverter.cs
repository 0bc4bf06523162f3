/*
 * Concrete converter that, like DotNetTypesConverter, sends values of T unchanged through the
 * injected serializer via DotNetTypesConverterBase.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal class LegacyDotNetTypesConverter<T> : DotNetTypesConverterBase<T>
    {
        public LegacyDotNetTypesConverter(IOnlinePersistanceSerializer<T> persistanceSerializer)
            : base(persistanceSerializer) { }
    }
}
