namespace Siemens.Welrator.Lang.VAT.VatService.DOLInternal
{
    /// <summary>
    /// Starts and stops the cyclic monitoring of a monitor service's hidden watch table, where it is allowed.
    /// </summary>
    internal interface IMonitoring
    {
        bool MonitorCyclicIsActive { get; }

        bool IsAllowed();

        void Start();

        void Stop();
    }
}
