/*
 * Groups the ident containers linked to a core object by their ContextProviderGuid. Every GUID
 * shared by more than one container is recorded together with all of its containers. Check returns
 * false if any such group exists and can log every container in each group. Repair reruns Check
 * silently, then handles each group in list order. It keeps the one container holding ident parts,
 * or the last container if none has parts, and deletes the rest. A group with two containers
 * holding parts stops at the second one and reports failure, and containers without parts seen
 * before that point are already deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.Model.Idents;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairDuplicateIdentContainers
    {
        private readonly IIdentManagerConsistencyLogger m_Logger;
        /// <summary>
        /// Filled by Check and read by Repair; it is cleared at the start of every Check.
        /// </summary>
        private IDictionary<string, IList<ICoreObject>> m_DuplicateIdentContainers;

        internal CheckRepairDuplicateIdentContainers(IIdentManagerConsistencyLogger logger)
        {
            m_Logger = logger ?? throw new ArgumentNullException("logger");
            m_DuplicateIdentContainers = new Dictionary<string, IList<ICoreObject>>();
        }

        public bool Check(ICoreObject coreObject, bool logErrors = true)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            m_DuplicateIdentContainers.Clear();
            bool foundValidIdentContainers = true;
            // Maps each GUID to the first container seen with it; later containers with the same
            // GUID are treated as duplicates.
            IDictionary<string, ICoreObject> guidToIdentContainer = new Dictionary<string, ICoreObject>();
            foreach (ICoreObject identContainer in coreObject.EnumerateLinkedObjects_ThenDispose(IdentContainerData.CoreObject2IdentContainer))
            {
                string guidString = ((IIdentContainerData)identContainer.GetAttributeSet(typeof(IIdentContainerData), true)).ContextProviderGuid;

                if (!guidToIdentContainer.ContainsKey(guidString))
                {
                    guidToIdentContainer[guidString] = identContainer;
                    continue;
                }
                if (!m_DuplicateIdentContainers.ContainsKey(guidString))
                {
                    // When a GUID's first duplicate shows up, the group is seeded with the earlier
                    // container. Example: A, B and C all with GUID g give the list [A, B, C].
                    m_DuplicateIdentContainers[guidString] = new List<ICoreObject>
                    {
                        guidToIdentContainer[guidString]
                    };
                }
                m_DuplicateIdentContainers[guidString].Add(identContainer);
                foundValidIdentContainers = false;
            }

            if (logErrors && !foundValidIdentContainers)
            {
                foreach (var pair in m_DuplicateIdentContainers)
                {
                    string guidString = pair.Key;
                    foreach (ICoreObject identContainer in pair.Value)
                    {
                        LogCheckError(identContainer.Id.ToString(), guidString);
                    }
                }
            }
            return foundValidIdentContainers;
        }

        public bool Repair(ICoreObject coreObject)
        {
            if (Check(coreObject, false))
            {
                return true;
            }

            bool repairSuccessfull = true;
            foreach (KeyValuePair<string, IList<ICoreObject>> contextProviderGuidPair in m_DuplicateIdentContainers)
            {
                // The &= lets one failing group make the result false while later groups are still
                // processed.
                repairSuccessfull &= DoRepairIfPossible(contextProviderGuidPair.Key, contextProviderGuidPair.Value);
            }
            return repairSuccessfull;
        }

        private void LogCheckError(string identContainerDataId, string contextProviderGuid)
        {
            m_Logger.LogCheckError_IdentDataContainer_DuplicateContextProviderGuid(identContainerDataId, contextProviderGuid);
        }

        private void LogRepairSuccess(string identContainerDataId, string contextProviderGuid)
        {
            m_Logger.LogRepairSuccess_IdentDataContainer_DuplicateContextProviderGuid(identContainerDataId, contextProviderGuid);
        }

        private bool DoRepairIfPossible(string contextProviderGuid, IList<ICoreObject> duplicatesIdentContainers)
        {
            bool foundIdentContainerWithIdentInformation = false;

            int identContainerIndex = 0;
            foreach (ICoreObject identContainer in duplicatesIdentContainers)
            {
                // The index is incremented before comparing, so it counts from 1 and equals Count
                // exactly at the last element.
                bool isLastIdentContainer = (++identContainerIndex == duplicatesIdentContainers.Count);
                if (HasIdentParts(identContainer))
                {
                    if (foundIdentContainerWithIdentInformation)
                    {
                        LogCheckError(identContainer.Id.ToString(), contextProviderGuid);
                        return false;
                    }
                    foundIdentContainerWithIdentInformation = true;
                    continue;
                }
                // Trace: [A, B, C] with no parts keeps C and deletes A and B. [A(parts), B, C]
                // keeps A and deletes B and C. [A, B(parts), C(parts)] deletes A, keeps B, then
                // logs C and returns false.
                if (isLastIdentContainer && !foundIdentContainerWithIdentInformation)
                {
                    continue;
                }
                DeleteDuplicateIdentContainerData(identContainer, contextProviderGuid);
            }
            return true;
        }

        private bool HasIdentParts(ICoreObject identContainer)
        {
            var identParts = identContainer.EnumerateLinkedObjects_ThenDispose(IdentContainerData.IdentParts);
            // The null test covers an enumeration that returns null, and Any stops at the first
            // linked part.
            if (identParts != null && identParts.Any())
            {
                return true;
            }
            return false;
        }

        private void DeleteDuplicateIdentContainerData(ICoreObject identContainer, string contextProviderGuid)
        {
            // The Id is captured before Delete so the repair log can still name the removed
            // container.
            var identContainerDataId = identContainer.Id.ToString();
            identContainer.Delete();
            LogRepairSuccess(identContainerDataId, contextProviderGuid);
        }
    }
}
