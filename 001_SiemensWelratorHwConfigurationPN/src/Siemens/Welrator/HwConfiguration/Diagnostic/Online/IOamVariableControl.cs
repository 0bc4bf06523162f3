namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    public interface IOamVariableControl
    {
    }
}
