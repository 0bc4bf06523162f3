/*
 * Carries the data for one instruction: a command id with a single argument key and value, plus
 * typed type, version and library ids.
 */
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
  public interface ISplInstructionData
  {
    string CommandID { get; }
    string ArgumentKey { get; }
    string ArgumentValue { get; }

    PlcLibElementTypeId TypeGuid { get; }
    PlcLibElementVersionId VersionGuid { get; }
    PlcLibraryId LibraryGuid { get; }
  }
}
