using System;

namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    /// <summary>
    /// Represents an args object with state indicating if the project is protected or not.
    /// </summary>
    public class UmacProtectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a value indicating whether the project is protected or not.
        /// </summary>
        public bool IsProjectProtected { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UmacProtectionStateChangedEventArgs"/> class.
        /// </summary>
        internal UmacProtectionStateChangedEventArgs(bool isProjectProtected)
        {
            // The value is fixed at construction; handlers only read it.
            IsProjectProtected = isProjectProtected;
        }
    }
}
