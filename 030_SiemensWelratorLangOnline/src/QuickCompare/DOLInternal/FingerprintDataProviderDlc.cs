using System;
using System.Collections.Generic;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using IFingerprintDataItem = Siemens.Automation.DomainServices.Online.FingerprintData.IFingerprintDataItem;
using IFingerprintDataProvider = Siemens.Automation.DomainServices.Online.FingerprintData.IFingerprintDataProvider;
using AbstractDlc = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs.AbstractDlc;
using Siemens.Welrator.Lang.Online.QuickCompare.DACPrivate;

namespace Siemens.Welrator.Lang.Online.QuickCompare.DOLInternal
{
    /// <summary>
    /// Represents the implementation for <see cref="IFingerprintDataProvider"/>.
    /// </summary>
    internal sealed class FingerprintDataProviderDlc : AbstractDlc, IFingerprintDataProvider
    {
        /// <summary>
        /// Returns the fingerprint data of a S7-1500 software controller target which was collected via connection.
        /// </summary>
        /// <param name="connection">The connection with which the fingerprint data should be read.</param>
        public IList<IFingerprintDataItem> GetFingerprintData(IConnection connection)
        {
            // A null connection is rejected. A connection that is not an OMS connection yields an
            // empty list instead of an error.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            IOMSConnection omsConnection = connection as IOMSConnection;
            if (omsConnection != null)
            {
                // Each call creates a new handler, which reads through the connection's client
                // session.
                return FingerprintDataProvider.GetFingerprintDataItems(new OmsHandler(omsConnection));
            }

            // There are connections which do not support fingerprint data. In this case we return an empty 
            // list of data items and the fingerprint will consist of default values.
            IList<IFingerprintDataItem> dataItemList = new List<IFingerprintDataItem>();
            return dataItemList;
        }
    }
}
