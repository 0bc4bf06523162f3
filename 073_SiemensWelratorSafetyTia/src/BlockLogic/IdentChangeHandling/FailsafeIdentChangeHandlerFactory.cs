/*
 * Supplies the ident changers for the ident change handler. It registers no services and yields
 * one lookup-table changer per enumeration.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.IdentChangeHandling
{
    internal class FailsafeIdentChangeHandlerFactory : AbstractFactory, IFailsafeIdentChangeHandlerFactory
    {
        public FailsafeIdentChangeHandlerFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        public IEnumerable<IFailsafeIdentChanger> GetFailsafeIdentChangers()
        {
            // Each enumeration creates a new instance, so no changer object is shared between
            // calls.
            yield return new LookupTableIdentChanger();
        }
    }
}
