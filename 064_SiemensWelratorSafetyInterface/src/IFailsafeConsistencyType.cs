/*
 * Exposes one read-only failsafe consistency type value for its implementer.
 */
namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeConsistencyType
   {
      FailsafeConsistencyType FailsafeConsistencyType { get; }
   }
}
