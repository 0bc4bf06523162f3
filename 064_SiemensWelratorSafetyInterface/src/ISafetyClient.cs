namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// A client that answers the safety questions about a controller: its classification, its block ranges and
    /// its location navigation (the safety client service forwards each question to the client that claims it).
    /// </summary>
    public interface ISafetyClient : ISafetyCpuClassifier, ISafetyCpuBlockRange, ISafetyLocationNavigatorClient
    {
    }
}
