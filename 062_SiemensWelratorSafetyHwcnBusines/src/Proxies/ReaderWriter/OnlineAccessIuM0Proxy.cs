using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Diagnostic.Online;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Implements the IuM0 proxy by use of the OnlineAccess
    /// </summary>
    internal class OnlineAccessIuM0Proxy : IIuM0Proxy
    {
        private readonly ICoreObject m_HeadModule;
        private readonly IConfigBase m_OnlineCpu;
        private readonly IOnlineAccess m_OnlineAccess;
        private readonly IOnlineAccessContextAttribute m_OnlineAccessContext;

        /// <summary>
        /// The size of the IuM0 structure in bytes
        /// </summary>
        private const int IuM0Size = 60;

        private bool m_IsPisdConfiguration;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="readerWriterConfig">The fsm reader-writer config.</param>
        internal OnlineAccessIuM0Proxy(IReaderWriterContext readerWriterConfig)
        {
            this.m_HeadModule = readerWriterConfig.OnlineHeadmodule;
            this.m_OnlineAccess = readerWriterConfig.OnlineAccess;
            this.m_OnlineAccessContext = readerWriterConfig.OnlineAccessContextAttribute;
            this.m_OnlineCpu = readerWriterConfig.OnlineCpu;
            this.m_IsPisdConfiguration = readerWriterConfig.IsPisdConfiguration;
        }

        /// <summary>
        /// Gets the dataset index of the IuM0 structure in case of the S71500 like devices
        /// </summary>
        public int IuM0DatasetIndex { get { return IuM0Constants.DatasetIndex; } }

        /// <summary>
        /// Gets the IuM0 structure
        /// </summary>
        /// <param name="dataSet">The dataset structure where the IuM0 structure is returned in its dataset property.</param>
        /// <returns>Error code zero in case of success. Non-zero in case of error.</returns>
        /// <seealso cref="IDatasetReaderWriter"/>
        public int GetIuM0(ref IDataSet dataSet)
        {
            // Returned unchanged when an access path is missing, so these cases look the same as
            // other failures to callers.
            int errorCode = 20480;

            if (null == this.m_OnlineAccess)
            {
                return errorCode; // fail
            }

            if (null == this.m_HeadModule)
            {
                return errorCode; // fail
            }

            OnlineAccessResult onlineAccessResult = GetOnlineData(out string serialNumber);
            errorCode = onlineAccessResult.ErrorCode;

            // A null serial number with error code 0 returns 0 but leaves dataSet.Dataset
            // untouched.
            if (errorCode == 0 && serialNumber != null)
            {
                if (serialNumber.IsNullOrEmpty() || serialNumber.Trim().Length == 0)
                {
                    throw new FailsafeNoDilBlException("Serial number is invalid (Is NULL, empty or contains only whitespaces).");
                }

                // the serial number should be 16 char length
                // set values of the data block
                byte[] buffer = new byte[IuM0Size];
                buffer[0] = 0;
                buffer[1] = 32;
                buffer[2] = 0;
                buffer[3] = 56;

                buffer[4] = 1;
                buffer[5] = 0;
                buffer[6] = 0;
                buffer[7] = 42;
                //offset of 28 bytes
                for (int i = 28; i < 44; i++)
                {
                    buffer[i] = (byte)serialNumber[i - 28];
                }
                dataSet.Dataset = buffer;
            }
            return errorCode;
        }

        private OnlineAccessResult GetOnlineData(out string serialNumber)
        {
            object value;
            OnlineAccessResult onlineAccessResult;
            // A PISD configuration takes this path only when m_OnlineCpu is set.
            if (null != m_OnlineCpu && (HSystemBasics.IsRedundant(m_OnlineCpu.CoreObject) || m_IsPisdConfiguration))
            {
                IOnlineAccessParameterDataAttribute parameterData =
                         m_OnlineAccessContext.GetNewParameterData(m_HeadModule, m_OnlineCpu.CoreObject, "DiagSerialNumber");
                onlineAccessResult = m_OnlineAccessContext.Get(parameterData, out value);
            }
            else
            {
                onlineAccessResult = m_OnlineAccess.GetAttribute(m_HeadModule, "DiagSerialNumber", out value);
            }
            // A non-string attribute value gives a null serial number.
            serialNumber = value as string;
            return onlineAccessResult;
        }
    }
}
