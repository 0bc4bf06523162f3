/*
 * Indexes diagram elements by integer UId and detects duplicate UIds, in two overloads that differ
 * only in element type. Each pass puts the first element seen for a UId into a dictionary and
 * collects elements whose UId has no value into a separate list. Every further element with an
 * already used UId is logged as a net error. The boolean result is false exactly when at least one
 * duplicate occurred, and gaps in the numbering do not affect it. Both output collections are
 * filled even when the result is false.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

    internal static class HelperAlgo
    {
        /// <summary>
        /// Walks the list once in order, and a null list or feedback throws ArgumentNullException
        /// before the out parameters are assigned. Example: UIds 21, 22, 21 and one without a value
        /// yield the keys {21, 22}, one element without UId, one logged error and a result of
        /// false.
        /// </summary>
        public static bool TryGetElementUIdDictionary(
            IList<IIntegerUIdElementCurrent> uidElements,
            out IDictionary<int, IIntegerUIdElementCurrent> uidToElement,
            out IList<IIntegerUIdElementCurrent> elementsWithoutUId,
            IErrorFeedback errorFeedback)
        {
            if (uidElements == null)
            {
                throw new ArgumentNullException("uidElements");
            }

            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            bool isContinuous = true;
            // Sized for the case where every element has a distinct UId.
            uidToElement = new Dictionary<int, IIntegerUIdElementCurrent>(uidElements.Count);
            elementsWithoutUId = new List<IIntegerUIdElementCurrent>(0);
            foreach (IIntegerUIdElementCurrent uidElement in uidElements)
            {
                if (uidElement.UId.HasValue)
                {
                    // The first element keeps the key. Later ones with the same UId are neither
                    // indexed nor added to the list of elements without UId.
                    if (uidToElement.ContainsKey(uidElement.UId.Value))
                    {
                        isContinuous = false;

                        int uid = uidElement.UId.Value;
                        errorFeedback.LogNetError(
                            Feedback.Interface.ErrorKind.UIdsShallBeContinuous,
                            Feedback.Interface.ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                wireUId: (uidElement as WireBaseCurrent) != null ? (int?)uid : null,
                                partUId: (uidElement as PartBaseCurrent) != null ? (int?)uid : null,
                                referenceUId: (uidElement as ReferenceBaseCurrent) != null ? (int?)uid : null));
                    }
                    else
                    {
                        uidToElement.Add(uidElement.UId.Value, uidElement);
                    }
                }
                else
                {
                    elementsWithoutUId.Add(uidElement);
                }
            }

            return isContinuous;
        }

        /// <summary>
        /// Same scan for elements of the algorithm interface, which is the overload RepairUIdAlgo
        /// uses.
        /// </summary>
        public static bool TryGetElementUIdDictionary(
            IList<IIntegerUIdElementAlgo> uidElements,
            out IDictionary<int, IIntegerUIdElementAlgo> uidToElement,
            out IList<IIntegerUIdElementAlgo> elementsWithoutUId,
            IErrorFeedback errorFeedback)
        {
            if (uidElements == null)
            {
                throw new ArgumentNullException("uidElements");
            }

            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            bool isContinuous = true;
            uidToElement = new Dictionary<int, IIntegerUIdElementAlgo>(uidElements.Count);
            elementsWithoutUId = new List<IIntegerUIdElementAlgo>(0);
            foreach (IIntegerUIdElementAlgo uidElement in uidElements)
            {
                if (uidElement.UId.HasValue)
                {
                    if (uidToElement.ContainsKey(uidElement.UId.Value))
                    {
                        isContinuous = false;

                        int uid = uidElement.UId.Value;
                        int? uIdWire = null;
                        int? uIdPart = null;
                        int? uIdRef = null;

                        // Here both the current and the EOM base types are recognised, and the
                        // first matching check wins, so at most one of the three UIds is set.
                        if (uidElement is WireBaseCurrent || uidElement is WireBaseEOM)
                        {
                            uIdWire = uid;
                        }
                        else if (uidElement is PartBaseCurrent || uidElement is PartBaseEOM)
                        {
                            uIdPart = uid;
                        }
                        else if (uidElement is ReferenceBaseCurrent || uidElement is ReferenceBaseEOM)
                        {
                            uIdRef = uid;
                        }

                        errorFeedback.LogNetError(
                            Feedback.Interface.ErrorKind.UIdsShallBeContinuous,
                            Feedback.Interface.ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                wireUId: uIdWire,
                                partUId: uIdPart,
                                referenceUId: uIdRef));
                    }
                    else
                    {
                        uidToElement.Add(uidElement.UId.Value, uidElement);
                    }
                }
                else
                {
                    elementsWithoutUId.Add(uidElement);
                }
            }

            return isContinuous;
        }
    }
}
