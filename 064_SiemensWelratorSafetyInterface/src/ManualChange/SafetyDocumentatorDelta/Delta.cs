/*
 * A public class with no members, so it holds no state.
 */
namespace Siemens.Welrator.Safety.Interface.ManualChange.SafetyDocumentatorDelta
{
    public class Delta
    {
    }
}
