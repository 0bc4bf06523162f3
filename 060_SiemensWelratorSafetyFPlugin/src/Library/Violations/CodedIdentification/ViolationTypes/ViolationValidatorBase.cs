/*
 * Abstract base of the violation validators, leaving Validate to each derived class.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes
{
   internal abstract class ViolationValidatorBase : IViolationDatabaseValidator
   {
      #region IViolationDatabaseValidator Members

      public abstract void Validate(IViolationDatabase violationDatabase);

      #endregion
   }
}
