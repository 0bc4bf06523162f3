using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.Internal.IdentManager.Shared.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic.Utilities
{
    /// <summary>
    /// is used to optimize structure idents which are only used in BRIVOBEX networks
    /// </summary>
    class InvalidStructureIdentsRemoveService : IInvalidStructureIdentsRemoveService
    {
        private readonly IRequieredServicesForInvalidStructureIdentRemove m_RequieredServices;

        public InvalidStructureIdentsRemoveService(IRequieredServicesForInvalidStructureIdentRemove requieredServices)
        {
            if (requieredServices == null)
            {
                throw new ArgumentNullException("requieredServices");
            }

            m_RequieredServices = requieredServices;
        }

        public void RemoveInvalidStructureIdentsWithHiddenXRefs(IList<IdentCheckResult> listOfIdents)
        {
            if (listOfIdents == null)
            {
                throw new ArgumentNullException("listOfIdents");
            }

            // Iterates backwards so removing the current entry does not shift the entries still to
            // be visited.
            for (int i = listOfIdents.Count - 1; i >= 0; i--)
            {
                IdentCheckResult identCheckResult = listOfIdents[i];
                IIdent ident = m_RequieredServices.GetIdentFromIdentCheckResult(identCheckResult);

                // Only invalid structure members are candidates; every other entry stays in the
                // list.
                if (identCheckResult.IdentState == IdentStates.InvalidStructureMember)
                {
                    // An entry is dropped only if all its cross references are hidden and all lie
                    // in BRIVOBEX networks. An ident with no locations passes both All checks and is
                    // removed.
                    if (ident.Locations.All(location => location.Hidden) && IsIdentUsedOnlyInBrivobexNetworks(ident))
                    {
                        // Remove matches by equality rather than position, so the first equal
                        // entry is removed.
                        listOfIdents.Remove(identCheckResult);
                    }
                }
            }
        }

        private bool IsIdentUsedOnlyInBrivobexNetworks(IIdent ident)
        {
            return
                ident.Locations.All(
                    xRef =>
                        m_RequieredServices.GetCompileUnitLanguage(xRef.NetId) == ProgrammingLanguage.BRIVOBEX);
        }
    }
}
