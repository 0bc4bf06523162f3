/*
 * Holds the values collected for a call part and hands them to a call-part exchange serializer.
 * The setters fill the fields, CheckConsistency verifies the one value that must be present, and
 * CopyTo writes the set values out. The code and data block references are stored and read back
 * through their properties, but CopyTo does not write them.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14
{
    /**
    * This class holds the full information that is used for a call part (FC or FB).
    */
    internal class CallPartDataV14
    {
        public CallPartDataV14()
        {}

        public int? BlockInterfaceInfoIdentRefId
        {
            get { return m_BlockInterfaceInfoIdentRefId; }
            set { m_BlockInterfaceInfoIdentRefId = value; }
        }

        public IExchangeReferenceV14 CodeBlockReference
        {
            get { return m_CodeBlockReference; }
            set { m_CodeBlockReference = value; }
        }

        public IExchangeReferenceV14 DataBlockReference
        {
            get { return m_DataBlockReference; }
            set { m_DataBlockReference = value; }
        }

        public String DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        /**
        * Schould the consistency job.
        */
        public void CheckConsistency()
        {
            // Throws NetException when no block interface info ref id has been set; the display
            // name and both references may stay null without failing this check.
            if (!m_BlockInterfaceInfoIdentRefId.HasValue)
            {
                throw new NetException("missing BII-RefId");
            }
        }

        /**
        * Copy all member attributes to serializer, if not null.
        */
        public bool CopyTo(
            IExchangeCallPartV14 partSerializer)
        {
            // Writes only the values that are set. retVal is never changed and the serializer
            // calls' results are not collected, so the method returns true in every case.
            bool retVal = true;

            if (m_BlockInterfaceInfoIdentRefId.HasValue)
            {
                partSerializer.AddBlockInterfaceInfoIdentRefId(m_BlockInterfaceInfoIdentRefId.Value);
            }
            if (m_DisplayName != null)
            {
                partSerializer.AddDisplayName(m_DisplayName);
            }
            return retVal;
        }

        private int? m_BlockInterfaceInfoIdentRefId;
        private IExchangeReferenceV14 m_CodeBlockReference;
        private IExchangeReferenceV14 m_DataBlockReference;
        private String m_DisplayName;
    }
}
