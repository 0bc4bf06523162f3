namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>What an openness action gives back: the object it returns (or null) and whether it succeeded.</summary>
    public class HwcnOpennessActionResult
    {
        public HwcnOpennessActionResult(object returnValue, bool succeeded)
        {
            ReturnValue = returnValue;
            Succeeded = succeeded;
        }

        public object ReturnValue { get; }

        public bool Succeeded { get; }
    }
}
