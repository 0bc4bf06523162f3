/*
 * Contract for a calculator that turns a short cycle value into a uint result.
 */
namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafePlzCalculator
  {
    uint Calculate(short cycle);
  }
}
