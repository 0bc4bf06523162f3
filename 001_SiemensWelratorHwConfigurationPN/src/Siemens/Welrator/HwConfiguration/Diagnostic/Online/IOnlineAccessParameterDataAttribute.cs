namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>The request of an online attribute (IOnlineAccessContextAttribute.GetNewParameterData makes it).</summary>
    public interface IOnlineAccessParameterDataAttribute
    {
    }
}
