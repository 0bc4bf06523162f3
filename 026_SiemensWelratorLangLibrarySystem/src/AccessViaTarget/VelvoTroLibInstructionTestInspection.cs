/*
 * Exposes one ICoreObject through the Instruction property.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  public interface VelvoTroLibInstructionTestInspection
  {
    ICoreObject Instruction { get; }
  }
}
