/*
 * Contract for a signal that runtime groups can be added to through AddGroup.
 */
namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafeSignal
  {
    void AddGroup(IFailsafeRuntimegroup group);
  }
}
