namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing
{
    /// <summary>
    /// One printed key and value, found by its print id.
    /// </summary>
    public interface IPrintElement
    {
        string PrintId { get; set; }

        string Key { get; set; }

        string Value { get; set; }

        object Object { get; set; }
    }
}
