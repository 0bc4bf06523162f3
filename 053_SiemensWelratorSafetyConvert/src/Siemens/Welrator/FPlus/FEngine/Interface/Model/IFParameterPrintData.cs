namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The attributes of the older version's callee parameter print data, as the current model's callee parameter print
    /// entry takes them.
    /// </summary>
    public interface IFParameterPrintData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        string ParameterName { get; set; }
        string ParameterValue { get; set; }
        string ParameterSourceName { get; set; }
        int TypeKey { get; set; }
        string UsedInNetworkNumber { get; set; }
        string UsedInstanceData { get; set; }
    }
}
