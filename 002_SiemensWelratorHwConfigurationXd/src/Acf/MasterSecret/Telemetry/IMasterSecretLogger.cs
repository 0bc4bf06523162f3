namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret.Telemetry
{
    /// <summary>
    /// Logs the master secret actions of the user interface (order number, object id and project id
    /// of the PLC).
    /// </summary>
    internal interface IMasterSecretLogger
    {
        void ProtectPlc(string orderNumber, string objectId, string projectId);

        void UnProtectPlc(string orderNumber, string objectId, string projectId);

        void ChangePassword(string orderNumber, string objectId, string projectId);

        void ResetPassword(string orderNumber, string objectId, string projectId);
    }
}
