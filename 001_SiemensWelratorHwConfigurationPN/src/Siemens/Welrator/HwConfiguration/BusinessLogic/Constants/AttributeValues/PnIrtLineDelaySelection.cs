namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Irt Line Delay Selection attribute: the line delay of a port comes from the cable length, or is a value the user gives.</summary>
    public enum PnIrtLineDelaySelection
    {
        CableLength = 1,
        UserDefined = 2
    }
}
