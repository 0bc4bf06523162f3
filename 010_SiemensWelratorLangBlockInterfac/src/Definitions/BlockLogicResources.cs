/*
 * Holds string constants for an assembly name, a feedback service id and type name, and one
 * message key whose value repeats its identifier.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Definitions
{
  internal static class BlockLogicResources
  {
    public const string AssemblyName = "Siemens.Simatic.Lang.BlockLogic";
    public const string ServiceId = "FeedbackBlocklogic";
    public const string Feedback = "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic";

    public const string BL_LIBRARYVERSIONCONFLICT_EX = "BL_LIBRARYVERSIONCONFLICT_EX";
  }
}
