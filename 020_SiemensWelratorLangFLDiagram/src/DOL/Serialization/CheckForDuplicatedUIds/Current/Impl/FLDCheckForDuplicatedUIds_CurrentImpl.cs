/*
 * Collects the UIds used inside one net and reports a net error when any value appears more than
 * once. The factory gives the net element decorators that implement IUIdProvider; each yields its
 * own UId, if set, plus the UIds of the references it holds. When the net updates its data, it
 * walks labels, references, parts and wires in that order and gathers every yielded UId lazily. It
 * then logs only the first duplicate found before letting the base update continue.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current.Impl
{
    /// <summary>
    /// Each of the five element kinds created through this factory is a CheckForDuplicatedUIds
    /// variant, which is what lets the net cast its elements to IUIdProvider.
    /// </summary>
    internal class FactoryCheckForDuplicatedUIds : FactoryCurrent
    {
        public FactoryCheckForDuplicatedUIds()
        {
        }

        #region BASECLASS-IMPL
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            return new ReferenceCheckForDuplicatedUIds(netBase, createReferenceExchangeToDecorate);
        }

        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            return new PartCheckForDuplicatedUIds(netBase, createPartExchangeToDecorate);
        }

        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
        {
            return new CallPartCheckForDuplicatedUIds(netBase, createCallPartExchangeToDecorate);
        }

        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartCheckForDuplicatedUIds(netBase, createInstructionPartExchangeToDecorate);
        }

        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            return new WireCheckForDuplicatedUIds(netBase, crateWireExchangeToDecorate);
        }
        #endregion BASECLASS-IMPL

    }

    internal class PartCheckForDuplicatedUIds : PartBaseCurrent, IUIdProvider
    {
        public PartCheckForDuplicatedUIds(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        #region Implementation of IUIdProvider

        /// <summary>
        /// Yields zero or one value: the part's own UId when it has one, so a part without a UId
        /// adds nothing to the check.
        /// </summary>
        public IEnumerable<int> UsedUIds
        {
            get
            {
                if (PartData.UId.HasValue)
                    yield return PartData.UId.Value;
            }
        }

        #endregion Implementation of IUIdProvider
    }

    internal class InstructionPartCheckForDuplicatedUIds : InstructionPartBaseCurrent, IUIdProvider
    {
        public InstructionPartCheckForDuplicatedUIds(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }

        #region Implementation of IUIdProvider

        /// <summary>
        /// Lazily yields the part's own UId, if set, followed by every UId of the instance
        /// reference when that reference also implements IUIdProvider; a reference of any other
        /// type contributes nothing.
        /// </summary>
        public IEnumerable<int> UsedUIds
        {
            get
            {
                if (PartData.UId.HasValue)
                    yield return PartData.UId.Value;

                if (InstructionData.InstanceReference is IUIdProvider)
                {
                    foreach (int referenceUId in ((IUIdProvider)InstructionData.InstanceReference).UsedUIds)
                        yield return referenceUId;
                }
            }
        }

        #endregion Implementation of IUIdProvider
    }

    internal class CallPartCheckForDuplicatedUIds : CallPartBaseCurrent, IUIdProvider
    {
        public CallPartCheckForDuplicatedUIds(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
            : base(netBase, createCallPartExchangeToDecorate)
        {
        }

        #region Implementation of IUIdProvider

        /// <summary>
        /// Yields the part's UId, then the code block reference's UIds, then the data block
        /// reference's UIds, each reference only when it implements IUIdProvider; for example, a
        /// part with UId 7 whose references report 8 and 9 yields 7, 8, 9.
        /// </summary>
        public IEnumerable<int> UsedUIds
        {
            get
            {
                if (PartData.UId.HasValue)
                    yield return PartData.UId.Value;

                if (CallPartData.CodeBlockReference is IUIdProvider)
                {
                    foreach (int referenceUId in ((IUIdProvider)CallPartData.CodeBlockReference).UsedUIds)
                        yield return referenceUId;
                }

                if (CallPartData.DataBlockReference is IUIdProvider)
                {
                    foreach (int referenceUId in ((IUIdProvider)CallPartData.DataBlockReference).UsedUIds)
                        yield return referenceUId;
                }
            }
        }

        #endregion Implementation of IUIdProvider
    }

    internal class NetCheckForDuplicatedUIds : NetBaseCurrent
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="createExchangeToDecorateForFLD">Function to create exchange object to decorate</param>
        /// <param name="factory">Factory for Subclasses of FLDCurrent</param>
        /// <param name="errorFeedback">Error feedback.</param>
        public NetCheckForDuplicatedUIds(
            Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, 
            FactoryCurrent factory, 
            IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
        }

        #region BASECLASS_IMPL
        protected override bool UpdateData()
        {
            // The non-short-circuit & makes base.UpdateData run even when duplicates were found,
            // so forwarding continues and the result is false if either step failed; the check
            // itself runs first.
            return this.CheckForUniqueUIds() & base.UpdateData();
        }
        #endregion // BASECLASS_IMPL

        /// <summary>
        /// Returns all UIds of all elements within net.
        /// </summary>
        /// <returns>List of all element uids.</returns>
        private IEnumerable<int> GetAllNetElementUIds()
        {
            // Null providers and null UId sequences are skipped, so an element that reports
            // nothing does not stop the scan.
            foreach (IUIdProvider uidProvider in this.GetAllUIdProvider())
            {
                if (uidProvider != null)
                {
                    IEnumerable<int> uids = uidProvider.UsedUIds;
                    if (uids != null)
                    {
                        foreach (int uid in uids)
                        {
                            yield return uid;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each foreach casts the element to IUIdProvider; the fixed order of labels, references,
        /// parts, wires decides which occurrence of a UId is met first.
        /// </summary>
        private IEnumerable<IUIdProvider> GetAllUIdProvider()
        {
            foreach (IUIdProvider uidProvider in this.Labels)
            {
                yield return uidProvider;
            }
            foreach (IUIdProvider uidProvider in this.References)
            {
                yield return uidProvider;
            }
            foreach (IUIdProvider uidProvider in this.Parts)
            {
                yield return uidProvider;
            }
            foreach (IUIdProvider uidProvider in this.Wires)
            {
                yield return uidProvider;
            }
        }

        private bool CheckForUniqueUIds()
        {
            bool result = true;

            // usedUIds holds each distinct UId seen so far, and duplicatedUIds holds each value
            // seen again, in the order of its first repeat; List.Contains makes the scan quadratic
            // in the number of UIds.
            IList<int> usedUIds = new List<int>(16);
            IList<int> duplicatedUIds = new List<int>(16);

            foreach (int uid in GetAllNetElementUIds())
            {
                // Example: UIds 3, 5, 3, 5, 3 leave usedUIds as [3, 5] and duplicatedUIds as [3,
                // 5]; the third 3 is not added a second time.
                if (usedUIds.Contains(uid))
                {
                    if (!duplicatedUIds.Contains(uid))
                        duplicatedUIds.Add(uid);

                    continue;
                }

                usedUIds.Add(uid);
            }

            // An empty net, or one with distinct UIds, returns true without logging; otherwise one
            // net error is logged carrying only the first duplicated UId, 3 in the example above,
            // however many duplicates exist.
            if (duplicatedUIds.Count != 0)
            {
                result = false;

                this.ErrorFeedback.LogNetError(
                    ErrorKind.UidInNetIsDuplicated,
                    ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: duplicatedUIds[0]));
            }

            return result;
        }
    }
}
