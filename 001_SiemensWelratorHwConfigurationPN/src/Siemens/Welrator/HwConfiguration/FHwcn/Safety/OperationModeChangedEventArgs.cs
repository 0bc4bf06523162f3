namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The operating mode an online CPU reports, or the error that kept it from reporting one (its handlers read both).
    /// </summary>
    public class OperationModeChangedEventArgs : System.EventArgs
    {
        public OperationModeChangedEventArgs(Siemens.Automation.DomainModel.OnlineOperatingMode operationMode, Siemens.Automation.DomainServices.OnlineErrorState errorState)
        {
            OperationMode = operationMode;
            ErrorState = errorState;
        }

        public Siemens.Automation.DomainModel.OnlineOperatingMode OperationMode { get; }

        public Siemens.Automation.DomainServices.OnlineErrorState ErrorState { get; }
    }
}
