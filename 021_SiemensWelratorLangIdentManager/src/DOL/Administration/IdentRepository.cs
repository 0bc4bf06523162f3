/*
 * Factory for the ident repository: returns an IdentRepositoryImpl_Lazy that receives a function
 * producing the required services, not the services themselves.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    [LogicalModule("IdentRepository", SubsystemKind.Internal, typeof (IRequiredServicesForIdentAdministration))]
    internal static class IdentRepository
    {
        /// <summary>
        /// The delegate is passed through unchanged and is not called here.
        /// </summary>
        internal static IIdentRepository Create(Func<IRequiredServicesForIdentAdministration> getRequiredServicesFunc)
        {
            return new IdentRepositoryImpl_Lazy(getRequiredServicesFunc);
        }
    }
}
