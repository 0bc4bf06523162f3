/*
 * Collects the data of an instruction part as it is read and carries it into the decorated EOM
 * instruction part through the lifecycle steps inherited from PartToEOM. Values from the Add
 * methods go into one InstructionPartDataCurrent container, which also holds the optional instance
 * reference. The ident conversion reads that container and the ident ref id through
 * IIdentToIdentDataInInstructionPart, and it hands back resolved ident data through the same
 * interface. Create, UpdateData and FlushData each run the base step and then pass the same step
 * to the instance reference when one exists.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl
{
    internal class InstructionPartToEOM : PartToEOM, IExchangeInstructionPartCurrent, IIdentToIdentDataInInstructionPart
    {
        #region Members
        private IIdentDataEOM m_InstructionIdentData;
        private InstructionPartDataCurrent m_InstructionData = new InstructionPartDataCurrent();
        #endregion

        #region C'tor
        /// <summary>
        /// The base constructor accepts this Func through Func covariance; the Func builds the EOM
        /// instruction part when it is invoked.
        /// </summary>
        public InstructionPartToEOM(NetToEOM netToEOM, Func<IExchangeInstructionPartEOM> exchangeInstructionPart) : base(netToEOM, exchangeInstructionPart) { }
        #endregion

        /// <summary>
        /// Throws InvalidCastException if the exchange part held by the base is not an
        /// IExchangeInstructionPartEOM.
        /// </summary>
        private IExchangeInstructionPartEOM ExchangeInstructionPart { get { return (IExchangeInstructionPartEOM)ExchangePart; } }

        private ReferenceToEOM InstanceReference
        {
            get { return (ReferenceToEOM)m_InstructionData.InstanceReference; }
            set { m_InstructionData.InstanceReference = value; }
        }

        #region IIdentToIdentDataInInstructionPart Members
        int? IIdentToIdentDataInInstructionPart.InstructionIdentRefId
        {
            get { return m_InstructionData.InstructionIdentRefId; }
            set { m_InstructionData.InstructionIdentRefId = value; }
        }

        /// <summary>
        /// This stays null until the ident conversion sets it, and FlushData forwards it only when
        /// it has been set.
        /// </summary>
        IIdentDataEOM IIdentToIdentDataInInstructionPart.InstructionData
        {
            get { return m_InstructionIdentData; }
            set { m_InstructionIdentData = value; }
        }

        IIdentToIdentDataInReference IIdentToIdentDataInInstructionPart.InstanceReference { get { return InstanceReference; } }

        InstructionPartDataCurrent IIdentToIdentDataInInstructionPart.InstructionPartData { get { return m_InstructionData; } }
        #endregion

        #region Has To Be Overloaded
        protected override bool FlushData()
        {
            bool result = true;
            result &= base.FlushData();
            if (m_InstructionIdentData != null)
            {
                ExchangeInstructionPart.AddInstructionData(m_InstructionIdentData);
            }
            // Because of the short circuit, a failed base flush means the instance reference is
            // not flushed at all.
            if (InstanceReference != null) result = result && ((IFlushDataToEOM)InstanceReference).FlushData();
            return result;
        }

        protected override void Create()
        {
            base.Create();
            if (InstanceReference != null) ((ICreateExchangeToDecorateToEOM)InstanceReference).Create();
        }

        protected override bool UpdateData()
        {
            bool result = true;
            // The reference is updated before the base; if it returns false, the short circuit
            // skips base.UpdateData.
            if (InstanceReference != null) result = result && ((IUpdateDataToEOM)InstanceReference).UpdateData();
            result = result && base.UpdateData();
            return result;
        }

        protected override bool Purge()
        {
            bool result = true;
            if (InstanceReference != null)
            {
                result = result && ((IPurgeDataToEOM)InstanceReference).Purge();
                InstanceReference = null;
            }
            // After Purge the container is gone, so InstanceReference and every Add method throw
            // NullReferenceException if they are used.
            m_InstructionData = null;
            return result;
        }
        #endregion

        public IExchangeReferenceCurrent AddInstanceReference()
        {
            // A second call replaces the stored reference. The lambda reads
            // ExchangeInstructionPart only when it runs, so this part's own exchange object must
            // exist by then.
            InstanceReference = NetToEOM.Factory.GetNewReferenceToEOM(NetToEOM, () =>
                {
                    return ExchangeInstructionPart.AddInstanceReference();
                });
            return InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            m_InstructionData.InstructionIdentRefId = refId;
            return true;
        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            m_InstructionData.IsEnPinDisplayed = isEnPinDisplayed;
            return true;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            m_InstructionData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return true;
        }

        public bool AddName(string displayString)
        {
            m_InstructionData.Name = displayString;
            return true;
        }

    }
}
