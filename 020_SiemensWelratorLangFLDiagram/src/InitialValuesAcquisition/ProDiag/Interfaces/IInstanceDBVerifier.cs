/*
 * Checks whether an instance DB with the given name exists for a block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IInstanceDBVerifier
  {
    bool InstanceDBWithNameExistent(IBlock block, string instanceDBName);
  }
}
