using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     A facade interface to Access Control service.
    /// </summary>
    public interface IFailsafeAccessControl
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Login to the access control.
        /// </summary>
        /// <param name="plc">the plc</param>
        /// <param name="wc">working context.</param>
        /// <returns> The access right.</returns>
        AccessRight Login(IFCpu plc, IWorkingContext wc);

        /// <summary>
        ///     Gets the login state of an object.
        /// </summary>
        /// <param name="plc">the plc.</param>
        /// <returns>The access right</returns>
        AccessRight GetLoginState(ICoreObject plc);

        /// <summary>
        ///     Sets the login state manually.
        /// </summary>
        /// <param name="plcId">The plc id.</param>
        /// <param name="accessRight">The access right.</param>
        void SetLoginState(ObjectId plcId, AccessRight accessRight);

        #endregion

        #region Public Events

        /// <summary>
        ///     Occurs when login state changed.
        /// </summary>
        event EventHandler<CoreObjectEventArgs> LoginStateChanged;

        #endregion
    }
}
