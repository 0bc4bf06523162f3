namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Enum
{
    /// <summary>
    /// Values start at 1; the default 0 matches no right.
    /// </summary>
    enum PlcDeviceFunctionRights
    {
        /// <summary>
        /// Referst to OPC UA user account with "Full" permission to change PLC operation mode and set all permissions to users.
        /// </summary>
        UmacFunctionRightOpcUaUserFullAccess = 1,
        /// <summary>
        /// Refers to PLC user with credentials(username and password) to change PLC operation mode only.
        /// </summary>
        PlcUserCredentials = 2,
        /// <summary>
        /// Refers to OPC UA user account with "Limited" permission to handle certificates only.
        /// </summary>
        UmacFunctionRightManageCertificates = 3,
        /// <summary>
        /// The device function rights of the PLC's protection levels (full access including failsafe, full, read
        /// and HMI access), named by their text "PlcDeviceFunctionRights." + member name.
        /// </summary>
        ProtectionLevelFailsafeAccess = 4,
        ProtectionLevelFullAccess = 5,
        ProtectionLevelReadAccess = 6,
        ProtectionLevelHMIAccess = 7
    }
}
