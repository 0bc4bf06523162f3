/*
 * Buffers a call part's data and hands it to a decorated call-part exchange object: the Add
 * methods only record values in CallPartData, the inherited PartData, CallInfoData and the
 * references, and nothing reaches the decorated object until FlushData. The overrides of Create,
 * UpdateData, FlushData and Purge act on the part and then pass the same step on to
 * CalleeReference and InstanceReference when they are set. Each step chains its results with &&,
 * so once one step fails the remaining steps are skipped and false is returned. The instance
 * reference is built through NetBase.Factory with a delegate that asks the decorated call part for
 * its own reference.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl
{
    internal class CallPartBaseEOM : PartBaseEOM, IExchangeCallPartEOM
    {
        public CallPartBaseEOM(NetBaseEOM netBase, System.Func<IExchangeCallPartEOM> createCallPartExchangeToDecorate)
       : base(netBase, createCallPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Starts as an empty container so the Add methods can write to it at once; Purge sets it
        /// to null.
        /// </summary>
        protected CallPartDataCurrent CallPartData { get; private set; } = new CallPartDataCurrent();

        protected IExchangeCallPartEOM CallPartExchangeToDecorate
        {
            get
            {
                return (IExchangeCallPartEOM)PartExchangeToDecorate;
            }
        }

        /// <summary>
        /// Stays null unless AddCallInfoData is called, and a null value is not passed on during
        /// FlushData.
        /// </summary>
        protected IIdentDataEOM CallInfoData { get; private set; } = null;

        public ReferenceBaseEOM CalleeReference
        {
            get;
            protected set;
        }

        public ReferenceBaseEOM InstanceReference
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns true when neither reference is set.
        /// </summary>
        protected override bool UpdateData()
        {
            bool success = true;
            // Do not call Base NotifyPartDataChanged Method!
            if (CalleeReference != null)
                success = success && ((IUpdateDataEOM)CalleeReference).UpdateData();
            if (InstanceReference != null)
                success = success && ((IUpdateDataEOM)InstanceReference).UpdateData();

            return success;
        }

        protected override void Create()
        {
            // The base runs first; the instance reference's creation delegate reaches the
            // decorated part through CallPartExchangeToDecorate.
            base.Create();

            if (CalleeReference != null)
                ((ICreateExchangeToDecorateEOM)CalleeReference).Create();

            if (InstanceReference != null)
                ((ICreateExchangeToDecorateEOM)InstanceReference).Create();
        }

        protected override bool FlushData()
        {
            bool success = true;

            success = success && base.FlushData();

            // Call-specific values are copied after the base flush and before the references, and
            // are skipped entirely if the base flush returned false.
            success = success && CallPartData.CopyTo(CallPartExchangeToDecorate);
            if (CallInfoData != null)
                success = success && CallPartExchangeToDecorate.AddCallInfoData(CallInfoData);

            if (CalleeReference != null)
                success = success && ((IFlushDataEOM)CalleeReference).FlushData();
            if (InstanceReference != null)
                success = success && ((IFlushDataEOM)InstanceReference).FlushData();

            return success;
        }

        /// <summary>
        /// The references are purged before being dropped; after this CallPartData is null, so a
        /// later Add or Flush on this object fails.
        /// </summary>
        protected override bool Purge()
        {
            bool success = true;
            success = success && base.Purge();

            if (CalleeReference != null)
            {
                // If base.Purge returned false, this short-circuits and the reference is not
                // purged, yet it is still set to null below.
                success = success && ((IPurgeDataEOM)CalleeReference).Purge();
                CalleeReference = null;
            }

            if (InstanceReference != null)
            {
                success = success && ((IPurgeDataEOM)InstanceReference).Purge();
                InstanceReference = null;
            }

            CallPartData = null;

            return success;
        }

        #region ExchangeInterface

        public bool AddCallInfoData(IIdentDataEOM callInfoData)
        {
            // The value is only stored here and is added to the decorated part during FlushData; a
            // second call replaces the first value.
            CallInfoData = callInfoData;
            return true;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return true;
        }

        public IExchangeReferenceEOM AddInstanceReference()
        {
            // Each call builds a new decorator and replaces any earlier InstanceReference without
            // purging it; the factory receives the delegate without invoking it.
            InstanceReference = NetBase.Factory.GetNewReferenceBase(NetBase, () =>
            {
                return CallPartExchangeToDecorate.AddInstanceReference();
            });
            return InstanceReference;
        }

        #region AddFLSpecificInfo
        public bool AddNegationForParameterConnection(string pinName)
        {
            // Goes into the inherited PartData, not CallPartData; each call appends a new entry,
            // so the same pin name can be listed twice.
            this.PartData.NegatedConnections.Add(
                new ConnectionToCallPartParameterDataCurrent
                {
                    ConnectionName = pinName,
                }
            );

            return true;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            this.PartData.InvisibleConnections.Add(
                new ConnectionToCallPartParameterDataCurrent
                {
                    ConnectionName = pinName,
                }
            );

            return true;
        }

        public bool AddDisplayName(string displayString)
        {
            this.CallPartData.DisplayName = displayString;

            return true;
        }
        #endregion

        #endregion
    }
}
