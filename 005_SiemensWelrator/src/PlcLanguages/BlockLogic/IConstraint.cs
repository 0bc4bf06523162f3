/*
 * Declares a check that takes a proposed new value and returns a ConstraintFailure.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal interface IConstraint
  {
    ConstraintFailure Validate(object newValue);
  }
}
