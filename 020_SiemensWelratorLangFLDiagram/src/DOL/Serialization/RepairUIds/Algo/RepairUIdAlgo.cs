/*
 * Repairs the integer UIds of a list of diagram elements in one of two modes chosen at
 * construction: closing gaps or renumbering everything. TryRepairUIds dispatches to TryFillUIdGaps
 * or TryRenumberUIds. Both first build a UId-to-element dictionary through HelperAlgo and stop
 * with false on duplicate UIds; otherwise they give free UIds to elements lacking one and rebuild
 * the dictionary before the mode-specific step. Single UId changes go through the injected
 * callback and are recorded in the mapped-UId logger, while the renumber step builds an old-to-new
 * map, logs it and hands it to each wire, part and reference element. Each step ANDs its result
 * into one consistency flag.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;

    internal class RepairUIdAlgo
    {
        /// <summary>
        /// Working copy of the elements to repair, never null after construction.
        /// </summary>
        private IList<IIntegerUIdElementAlgo> m_UIdElements;
        private IErrorFeedback m_ErrorFeedback;
        private IMappedUIdLogger m_MappedUIdLogger;
        /// <summary>
        /// Called with the old UId, the new UId and the element for each single change made while
        /// assigning missing UIds or filling gaps; its result feeds the consistency flag.
        /// </summary>
        private Func<int, int, IIntegerUIdElementAlgo, bool> m_UpdateUIdConsistent;
        private RepairUIdsAlgoKind m_Kind;

        public RepairUIdAlgo(
            IEnumerable<IIntegerUIdElementAlgo> uidElements,
            IErrorFeedback errorFeedback,
            IMappedUIdLogger mappedUIdLogger,
            Func<int, int, IIntegerUIdElementAlgo, bool> updateUIdConsistent,
            RepairUIdsAlgoKind kind)
        {
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            if (mappedUIdLogger == null)
            {
                throw new ArgumentNullException("mappedUIdLogger");
            }

            if (updateUIdConsistent == null)
            {
                throw new ArgumentNullException("updateUIdConsistent");
            }

            // A null sequence becomes an empty list; otherwise the elements are copied into a new
            // list, so later changes to the source sequence do not affect the repair.
            this.m_UIdElements = uidElements != null ? uidElements.ToList() : null ?? new List<IIntegerUIdElementAlgo>(0);
            this.m_ErrorFeedback = errorFeedback;
            this.m_MappedUIdLogger = mappedUIdLogger;
            this.m_UpdateUIdConsistent = updateUIdConsistent;
            this.m_Kind = kind;
        }

        private bool TryGetElementUIdDictionary(
            IList<IIntegerUIdElementAlgo> uidElements,
            out IDictionary<int, IIntegerUIdElementAlgo> uidToElement,
            out IList<IIntegerUIdElementAlgo> elementsWithoutUId,
            IErrorFeedback errorFeedback)
        {
            return HelperAlgo.TryGetElementUIdDictionary(uidElements, out uidToElement, out elementsWithoutUId, errorFeedback);
        }

        /// <summary>
        /// Gives each element lacking a UId the lowest free value, starting at 21 and never reusing
        /// a key already in the dictionary. The counter is kept across elements, so with keys {21,
        /// 22, 24} and two such elements, the first gets 23 and the second 25. Each new value is
        /// added to the dictionary so that later searches skip it.
        /// </summary>
        private bool AssignUIdToElementsWithoutUId(
            IDictionary<int, IIntegerUIdElementAlgo> uidToElement,
            IList<IIntegerUIdElementAlgo> elementsWithoutUId)
        {
            bool isConsistent = true;
            int uId = 21;
            foreach (IIntegerUIdElementAlgo element in elementsWithoutUId)
            {
                for (; uidToElement.ContainsKey(uId); uId++)
                {
                }

                // These elements have no UId, so the old value passed to the callback and logged
                // is 0.
                isConsistent &= UpdateUIdConsistent(element.UId.GetValueOrDefault(), uId, element);

                uidToElement.Add(uId, element);
            }

            return isConsistent;
        }

        /// <summary>
        /// Moves elements into every missing value of the range 21 to Count + 20. For each hole it
        /// takes the first element whose UId is 20 or less, otherwise the element with the highest
        /// UId. Example: keys {21, 23, 30} give the range 21 to 23, and the hole at 22 is filled by
        /// the element at 30 because no element lies at or below 20 and 30 is the highest.
        /// </summary>
        private bool FillUIdGaps(
            IDictionary<int, IIntegerUIdElementAlgo> uidToElement)
        {
            bool isConsistent = true;
            // Count does not change inside the loop, because each move removes one key and adds
            // another.
            for (int uId = 21; uId < uidToElement.Count + 20 + 1; uId++)
            {
                if (!uidToElement.ContainsKey(uId))
                {
                    IIntegerUIdElementAlgo element = null;
                    // Elements below the range are relocated before any element from above it.
                    foreach (IIntegerUIdElementAlgo elementOfGap in uidToElement
                                                                        .Values
                                                                        .Where(element_ => element_.UId <= 20))
                    {
                        element = elementOfGap;
                        break;
                    }

                    // Otherwise the element with the highest UId is taken. First() cannot fail
                    // here because the loop only runs when the dictionary has at least one entry.
                    if (element == null)
                    {
                        element = uidToElement.First().Value;
                        foreach (IIntegerUIdElementAlgo elementToReplace in uidToElement.Values)
                        {
                            if (element.UId < elementToReplace.UId)
                            {
                                element = elementToReplace;
                            }
                        }
                    }

                    // The old key is removed before the callback runs and the new key is added
                    // after it, so the dictionary stays keyed by the value each element is moved
                    // to.
                    uidToElement.Remove(element.UId.Value);
                    isConsistent &= UpdateUIdConsistent(element.UId.Value, uId, element);
                    uidToElement.Add(uId, element);
                }
            }

            return isConsistent;
        }

        /// <summary>
        /// Assigns consecutive UIds from 21, first to wire, part and reference elements in list
        /// order and then to the other elements that have a non-zero UId. Only changed values enter
        /// the old-to-new map. Example: wire 25, part 22, other 0 and other 30 give the map {25:
        /// 21, 30: 23}, with 22 unchanged and the element at 0 skipped.
        /// </summary>
        private bool RenumberUIds(
            IList<IIntegerUIdElementAlgo> uidElements)
        {
            bool isConsistent = true;
            IList<IIntegerUIdElementAlgo> uidWireRefElements = new List<IIntegerUIdElementAlgo>();
            IList<IIntegerUIdElementAlgo> nonUidWireRefElements = new List<IIntegerUIdElementAlgo>();
            foreach (IIntegerUIdElementAlgo element in uidElements)
            {
                if (element is ReferenceBaseEOM || element is PartBaseEOM || element is WireBaseEOM ||
                    element is ReferenceBaseCurrent || element is PartBaseCurrent || element is WireBaseCurrent)
                {
                    uidWireRefElements.Add(element);
                }
                else
                {
                    nonUidWireRefElements.Add(element);
                }
            }

            // Keys must be unique because Dictionary.Add throws on a repeated key. TryRenumberUIds
            // only reaches this method after the duplicate check has passed.
            IDictionary<int, int> oldToNewUIds = new Dictionary<int, int>(uidElements.Count);
            int newUidValue = 21;
            foreach (IIntegerUIdElementAlgo uidWireRefElement in uidWireRefElements)
            {
                int oldUid = uidWireRefElement.UId.GetValueOrDefault();
                int newUid = newUidValue++;
                if (oldUid != newUid)
                {
                    oldToNewUIds.Add(oldUid, newUid);
                }
            }

            foreach (IIntegerUIdElementAlgo nonUidWireRefElement in nonUidWireRefElements)
            {
                int oldUid = nonUidWireRefElement.UId.GetValueOrDefault();
                if (oldUid != 0)
                {
                    int newUid = newUidValue++;
                    if (oldUid != newUid)
                    {
                        oldToNewUIds.Add(oldUid, newUid);
                    }
                }
            }

            // The whole map is logged before any element changes, and the per-change callback is
            // not used in this step.
            LogMappedUId(oldToNewUIds);

            foreach (IIntegerUIdElementAlgo uidWireRefElement in uidWireRefElements)
            {
                // Only the wire, part and reference elements receive the map, and each must
                // implement IUpdateUIdAlgo for the cast to succeed.
                isConsistent &= ((IUpdateUIdAlgo)uidWireRefElement).UpdateUId(oldToNewUIds);
            }

            return isConsistent;
        }

        private void LogMappedUId(IDictionary<int, int> oldToNewUIds)
        {
            if (oldToNewUIds != null)
            {
                foreach (KeyValuePair<int, int> pair in oldToNewUIds)
                {
                    LogMappedUId(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Runs the injected callback and then logs the pair, whether or not the callback reports
        /// success.
        /// </summary>
        private bool UpdateUIdConsistent(
            int oldUId,
            int newUId,
            IIntegerUIdElementAlgo elementToUpdateUId)
        {
            bool result = m_UpdateUIdConsistent(oldUId, newUId, elementToUpdateUId);
            LogMappedUId(oldUId, newUId);

            return result;
        }

        private void LogMappedUId(int oldUId, int newUId)
        {
            // The constructor already rejects a null logger.
            if (m_MappedUIdLogger != null)
            {
                m_MappedUIdLogger.AddMappedUId(oldUId, newUId);
            }
        }

        private bool TryFillUIdGaps()
        {
            bool isConsistent = true;
            IList<IIntegerUIdElementAlgo> elementsWithoutUId;
            IDictionary<int, IIntegerUIdElementAlgo> uidToElement;
            // On duplicate UIds nothing is changed and the repair reports false.
            if (!TryGetElementUIdDictionary(m_UIdElements, out uidToElement, out elementsWithoutUId, m_ErrorFeedback))
            {
                isConsistent = false;
            }
            else
            {
                isConsistent &= AssignUIdToElementsWithoutUId(uidToElement, elementsWithoutUId);

                // The dictionary is rebuilt from the elements' current UIds, so any element the
                // callback left without a UId shows up here and makes the result false. The
                // duplicate-check result of this second call is not used.
                TryGetElementUIdDictionary(m_UIdElements, out uidToElement, out elementsWithoutUId, m_ErrorFeedback);
                isConsistent &= elementsWithoutUId.Count == 0;

                isConsistent &= FillUIdGaps(uidToElement);
            }

            return isConsistent;
        }

        private bool TryRenumberUIds()
        {
            bool isConsistent = true;
            IList<IIntegerUIdElementAlgo> elementsWithoutUId;
            IDictionary<int, IIntegerUIdElementAlgo> uidToElement;
            if (!TryGetElementUIdDictionary(m_UIdElements, out uidToElement, out elementsWithoutUId, m_ErrorFeedback))
            {
                isConsistent = false;
            }
            else
            {
                isConsistent &= AssignUIdToElementsWithoutUId(uidToElement, elementsWithoutUId);

                TryGetElementUIdDictionary(m_UIdElements, out uidToElement, out elementsWithoutUId, m_ErrorFeedback);
                isConsistent &= elementsWithoutUId.Count == 0;

                isConsistent &= RenumberUIds(m_UIdElements);
            }

            return isConsistent;
        }

        /// <summary>
        /// Runs the repair chosen by the kind given to the constructor. An unrecognised kind
        /// changes nothing and returns false.
        /// </summary>
        public bool TryRepairUIds()
        {
            switch (m_Kind)
            {
                case RepairUIdsAlgoKind.RenumberUIds:
                    return TryRenumberUIds();
                case RepairUIdsAlgoKind.FillUIdGaps:
                    return TryFillUIdGaps();
                default:
                    return false;
            }
        }
    }
}
