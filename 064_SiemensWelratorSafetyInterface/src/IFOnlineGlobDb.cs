using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Provides access to the attributes of global DBs via OMS System Interface.
    /// </summary>
    public interface IFOnlineGlobDb : IFOnlineBlock
    {
        /// <summary>
        ///     Gets a value indicating whether [test mode].
        /// </summary>
        bool TestMode { get; }

        /// <summary>
        ///     Gets a value indicating whether [test mode].
        /// </summary>
        bool IsDeactivationAllowed { get; }

        /// <summary>
        /// Gets the rid of the fastest high priority ctrl1idb
        /// </summary>
        /// <value> The rid of the fastest ctrl1idb </value>
        int FastestCtrl1Idb { get; }

        /// <summary>
        ///     Gets the password.
        /// </summary>
        /// <value>The password.</value>
        byte[] Password { get; }

        /// <summary>
        ///     Gets the lazy password.
        /// </summary>
        /// <param name="lazyVersion">
        /// The lazy version.
        /// </param>
        /// <returns>
        /// A Lazy containing the password.
        /// </returns>
        Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion);

        /// <summary>
        ///     Gets the version young dog.
        /// </summary>
        /// <value>The version.</value>
        int Version { get; }

        /// <summary>
        ///     Gets the lazy version.
        /// </summary>
        /// <value>The lazy version.</value>
        Lazy<int> LazyVersion { get; }

        /// <summary>
        ///     Gets the q test mode.
        /// </summary>
        /// <value>The fail safe q test mode.</value>
        int QTestmode { get; }

        /// <summary>
        ///     Gets the signature.
        /// </summary>
        /// <value>The fail safe signature.</value>
        int Signature { get; }

        /// <summary>
        ///     Reads the operands for entering <strong>test mode</strong>. With
        ///     this value the DB can be written. The list has the following form
        ///     <list type="bullet">
        ///         <item>
        ///             The RID of this DB.
        ///         </item>
        ///         <item>
        ///             The address of the DB.
        ///         </item>
        ///         <item>
        ///             Test mode on/off.
        ///         </item>
        ///         <item>
        ///             Password.
        ///         </item>
        ///         <item>
        ///             Version.
        ///         </item>
        ///         <item>
        ///             Q_Test_Mode.
        ///         </item>
        ///         <item>
        ///             Signature.
        ///         </item>
        ///         <item>
        ///             Offset in bytes for the Check Flags. (Offset = AddressOf(Check_Flags)-AddressOf(Password) or
        ///             Offset = 0) 
        ///         </item>
        ///         <item>
        ///             Previous error state.
        ///         </item>
        ///         <item>
        ///             Disable check flags value.
        ///         </item>
        ///         <item>
        ///             RID of the first ctrl1idb of the coordinated multi ctrl1idb runtime group.
        ///         </item>
        ///         <item>
        ///             RID of the last ctrl1idb of the coordinated multi ctrl1idb runtime group.
        ///         </item>
        ///         <item>
        ///             Offset in bytes for Error word0.
        ///         </item>
        ///         <item>
        ///             Offset in bytes for Error word1.
        ///         </item>
        ///         <item>
        ///             Offset in bytes for F_State.
        ///         </item>
        ///         <item>
        ///             Offset in bytes for F_State_Ext.
        ///         </item>
        ///     </list>
        /// </summary>
        IList<object> ReadOperands4DeactivateSafetyMode();
        
        /// <summary>
        ///     Reads the operands for leaving <strong>test mode</strong>. With this value the
        ///     DB can not be written. The list has the following form:
        ///     <list type="bullet">
        ///         <item>
        ///             The RID of this DB.
        ///         </item>
        ///         <item>
        ///             The address of the DB.
        ///         </item>
        ///         <item>
        ///             Test mode on/off.
        ///         </item>
        ///     </list>
        /// </summary>
        IList<object> ReadOperands4TestMode();

        /// <summary>
        ///     Gets the timestamp of the last change of values (only if supported, otherwise a default timestamp will be generated).
        /// </summary>
        /// <value>The timestamp</value>
        DateTime Timestamp { get; }

        /// <summary>
        ///     This method is not supported by the OMS API!
        ///     It can be used to write to the QTestMode variable (used in unit tests).
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        bool WriteValueInTestMode(int value);
    }
}
