/*
 * Concrete converter whose values of T pass straight through the injected serializer, as
 * DotNetTypesConverterBase implements it.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal class DotNetTypesConverter<T> : DotNetTypesConverterBase<T>
    {
        public DotNetTypesConverter(IOnlinePersistanceSerializer<T> persistanceSerializer)
            : base(persistanceSerializer) { }
    }
}
