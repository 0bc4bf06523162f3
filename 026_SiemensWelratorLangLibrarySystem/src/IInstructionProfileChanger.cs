/*
 * Declares strategies that receive the active profile object when a profile is deleted, created,
 * or has an attribute changed.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  interface IInstructionProfileChanger
  {
    void ProfileDeletedStrategy(ICoreObject activeProfile);
    void ProfileAttributeChangedStrategy(ICoreObject activeProfile);
    void ProfileCreatedStrategy(ICoreObject activeProfile);
  }
}
