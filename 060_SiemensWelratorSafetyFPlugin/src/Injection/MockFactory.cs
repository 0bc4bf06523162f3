/*
 * Hands out one hardware accessor test mock per factory instance, creating it on first request and
 * caching it in EditableHardwareAccessor for later calls.
 */
using Siemens.Welrator.Safety.FPlugin.Injection.FunctionalSignature;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.Injection
{

    internal class MockFactory : AbstractDlc, IFPluginMockFactory
    {
        private MockFactory()
        {
        }

        public IHardwareAccessorTestMock CreateHardwareAccessorTestMock(IHardwareParameterAccessor originalAccessor)
        {
            // Only the first successful call wraps its argument; later calls return the cached
            // mock and ignore a different originalAccessor. A null first argument throws and
            // leaves the property null.
            if (this.EditableHardwareAccessor == null)
            {
                this.EditableHardwareAccessor = new HardwareAccessorTestMock(originalAccessor);
            }

            return this.EditableHardwareAccessor;
        }

        public IHardwareAccessorTestMock EditableHardwareAccessor { get; private set; }
    }
}
