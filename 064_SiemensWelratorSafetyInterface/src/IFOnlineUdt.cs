using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Provides access to the attributes of failsafe UDTs via OMS System Interface.
    /// </summary>
    public interface IFOnlineUdt : IFOnlineObject, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Gets or a value that indicates whether the UDT is failsafe compliant.
        /// </summary>
        bool FailsafeCompliant { get; set; }

        #endregion
    }
}
