/*
 * Supplies the unit service for an ident manager context. It returns the shared Default when unit
 * access evaluation is off, and otherwise a new service built from the context object.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit
{
    internal sealed class ImUnitServiceProvider : IImUnitServiceProvider
    {
        private readonly IIdentManagerContext m_ImContext;

        public ImUnitServiceProvider(IIdentManagerContext imContext)
        {
            if (imContext == null)
            {
                throw new ArgumentNullException(nameof(imContext));
            }

            m_ImContext = imContext;
        }

        public IImUnitService GetImUnitService
        {
            get
            {
                IImUnitService imUnitService = ImUnitService.Default;
                // A new instance is built on every read of the property.
                // GetUnitInfo_FromContextObject throws ArgumentNullException if the context object
                // is null.
                if (m_ImContext.EvaluateUnitAccess)
                {
                    imUnitService = ImUnitService.GetUnitInfo_FromContextObject(m_ImContext.ContextObject, CoreExtensionFacade.Instance);
                }

                return imUnitService;
            }
        }
    }
}
