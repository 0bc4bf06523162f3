/*
 * A single Update operation whose bool result reports the outcome to the caller.
 */
namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface ISysLibUpdater
  {
    bool Update();
  }
}
