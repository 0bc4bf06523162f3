/*
 * Exposes the failsafe compile state through a read-only property.
 */
namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeFaultInsertionTest
   {
      FailsafeCompileState GetCompileState { get; }
   }
}
