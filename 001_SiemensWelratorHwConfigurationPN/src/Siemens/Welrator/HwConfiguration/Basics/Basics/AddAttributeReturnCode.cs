namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The outcome of adding an attribute to an object: added, not tried, or not added (e.g. because it exists).</summary>
    public enum AddAttributeReturnCode
    {
        Okay = 0,
        OK = Okay,
        Success = Okay,
        AddAttribOk = Okay,
        AddAttribNone = Okay,
        UnDefined,
        AlreadyExists,
        Failed
    }
}
