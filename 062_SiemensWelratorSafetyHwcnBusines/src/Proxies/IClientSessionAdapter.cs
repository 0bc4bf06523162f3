namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    using Siemens.Automation.OMSPlus.Managed;
    using System;

    /// <summary>
    /// Abstraction layer to support clientsession OMS objects.
    /// </summary>
    internal interface IClientSessionAdapter : IDisposable
    {
        /// <summary>
        /// Gets the variable subrange remote.
        /// </summary>
        /// <param name="rid">The rid.</param>
        /// <param name="addressList">The address list.</param>
        /// <param name="dataRecord">The data record.</param>
        /// <returns>
        /// 0 if successful
        /// </returns>
        int GetVariableSubrangeRemote(Rid rid, uint[] addressList, out byte[] dataRecord);

        /// <summary>
        /// Sets the variable subrange remote.
        /// </summary>
        /// <param name="rid">The rid.</param>
        /// <param name="addressList">The address list.</param>
        /// <param name="value">The value.</param>
        /// <returns> 0 if successful</returns>
        int SetVariableSubrangeRemote(Rid rid, uint[] addressList, Value value);

        /// <summary>
        /// Creates the oms blob.
        /// </summary>
        Blob CreateOMSBlob();

        /// <summary>
        /// Creates the oms value.
        /// </summary>
        Value CreateOMSValue();

        /// <summary>
        /// Verifies the managed error.
        /// </summary>
        /// <param name="setValueError">The error</param>
        /// <returns>Returns TRUE if the error is not null otherwise FALSE.</returns>
        /// <remarks>Disposes the error.</remarks>
        bool VerifyManagedError(Error setValueError);
    }
}
