namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime
{
    /// <summary>
    /// This exchange method is called during HW Configuration download to the device.
    /// </summary>
    internal interface IAccountLockingAtRuntimeExchangeManager
    {
        /// <summary>
        /// Both members take the download action data of the exchange in progress.
        /// </summary>
        void AddExchangeLogMessage(Basics.Basics.Actions.IExchangeActionData actionData);
        void ResetAccountLockingAtRun(Basics.Basics.Actions.IExchangeActionData actionData);
    }
}
