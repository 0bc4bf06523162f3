/*
 * Routes periphery lifecycle changes on a fail-safe CPU to handlers. Each public method rejects a
 * null CPU or module argument, may refresh the module through ReloadFromHwcn or
 * UpdateAttributeFromHwcn, and then passes the module to a handler that the factory builds for
 * that CPU. The factory type is registered when the service attaches and is resolved again on
 * every access, so no factory reference is held in a field. Update runs a disposable handler over
 * a set of modules and returns that handler's result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Factories;

namespace Siemens.Welrator.Safety.Runtime.FDriver
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "ASSIST-26358")]
    internal class FDriverService : AbstractDlc, IFDriverService
    {
        private FDriverService()
        {
        }

        /// <summary>
        /// Registers FDriverFactory as the IFDriverFactory implementation, which is the type the
        /// FDriverFactory property below resolves when any periphery method runs.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFDriverFactory, FDriverFactory>();
        }

        public void AddPeriphery(IFCpu fCpu, IFModule periphery)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (periphery == null)
            {
                throw new ArgumentNullException(nameof(periphery));
            }

            // The module is reloaded first, so the add handler receives it with its refreshed data
            // rather than what it held before.
            periphery.ReloadFromHwcn();

            FDriverFactory.GetPeripheryBlocksAdd(fCpu).PeripheryAdded(periphery);
        }

        public void RemovePeriphery(IFCpu fCpu, IFModule periphery)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (periphery == null)
            {
                throw new ArgumentNullException(nameof(periphery));
            }

            // Unlike add and exchange, removal does no reload; the module is only passed on to the
            // remove handler.
            FDriverFactory.GetPeripheryBlocksRemove(fCpu).PeripheryRemoved(periphery);
        }

        public void ExchangePeriphery(IFCpu fCpu, IFModule newPeriphery)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (newPeriphery == null)
            {
                throw new ArgumentNullException(nameof(newPeriphery));
            }

            // Exchange uses the same change handler as UpdateAttribute, after the new module has
            // been fully reloaded.
            newPeriphery.ReloadFromHwcn();

            FDriverFactory.GetPeripheryBlocksChange(fCpu).PeripheryChanged(newPeriphery);
        }

        public void UpdateAttribute(IFCpu fCpu, IFModule periphery, string attributeName)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (periphery == null)
            {
                throw new ArgumentNullException(nameof(periphery));
            }

            // Only the named attribute is refreshed here, not the whole module as in AddPeriphery
            // and ExchangePeriphery.
            periphery.UpdateAttributeFromHwcn(attributeName);

            FDriverFactory.GetPeripheryBlocksChange(fCpu).PeripheryChanged(periphery);
        }

        public void RepairPeripheryInstanceDataBlockName(IFCpu fCpu, IFModule periphery)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (periphery == null)
            {
                throw new ArgumentNullException(nameof(periphery));
            }

            // Delegates to UpdateAttribute with "Name", so only the name is refreshed before the
            // change handler is notified; the same null checks run a second time inside that call.
            UpdateAttribute(fCpu, periphery, "Name");
        }

        public bool Update(IFProgram failsafeProgram, IEnumerable<IFModule> modules, bool isSoftwareCompile)
        {
            if (failsafeProgram == null)
            {
                throw new ArgumentNullException(nameof(failsafeProgram));
            }
            if (modules == null)
            {
                throw new ArgumentNullException(nameof(modules));
            }

            // The handler is built for the program's FCpu and is disposed by the using block
            // whether Update returns or throws.
            using (IPeripheryBlocksUpdate peripheryBlocksUpdatehandler = FDriverFactory.GetPeripheryBlocksUpdate(failsafeProgram.FCpu))
            {
                return peripheryBlocksUpdatehandler.Update(modules, isSoftwareCompile);
            }
        }

        private IFDriverFactory FDriverFactory
        {
            get { return Resolve<IFDriverFactory>(); }
        }
    }
}
