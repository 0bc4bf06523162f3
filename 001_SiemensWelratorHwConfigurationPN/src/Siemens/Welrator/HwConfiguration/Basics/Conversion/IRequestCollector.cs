namespace Siemens.Welrator.HwConfiguration.Basics.Conversion
{
    public interface IRequestCollector
    {
        /// <summary>
        /// Asks that the object be handled by the converters of the request type when the conversion runs; the hint
        /// tells the converter what to do with it. False when the request is refused.
        /// </summary>
        bool AddRequest(string requestType, Siemens.Automation.ObjectFrame.ICoreObject coreObject, string hint = null);
    }
}
