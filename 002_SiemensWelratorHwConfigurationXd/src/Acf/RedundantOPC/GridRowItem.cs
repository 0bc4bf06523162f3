namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC
{
    /// <summary>
    /// A row of the redundant OPC partners grid: the remote station, its interface and IP address.
    /// </summary>
    internal class GridRowItem
    {
        public string Remote { get; set; }

        public string Interface { get; set; }

        public string IPAddr { get; set; }
    }
}
