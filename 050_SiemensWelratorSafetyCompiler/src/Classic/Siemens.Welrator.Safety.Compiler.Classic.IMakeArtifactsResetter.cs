/*
 * Collects blocks through AddBlock and offers a parameterless Reset.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IMakeArtifactsResetter
  {
    void AddBlock(IOfflineBlockBase block);

    void Reset();
  }
}
