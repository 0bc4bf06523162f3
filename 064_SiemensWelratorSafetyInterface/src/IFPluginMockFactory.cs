/*
 * Wraps an original hardware parameter accessor in a test mock and exposes an editable accessor.
 */
namespace Siemens.Welrator.Safety.Interface
{
    public interface IFPluginMockFactory
    {
        IHardwareAccessorTestMock CreateHardwareAccessorTestMock(IHardwareParameterAccessor originalAccessor);

        IHardwareAccessorTestMock EditableHardwareAccessor { get; }
    }
}
