using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Interface.ValueValidator
{
    /// <summary>
    /// Interface for safety system version value validation
    /// </summary>
    public interface ISafetySystemVersionValueValidator
    {
        /// <summary>
        /// True if the assignment of a suggested new system version to the specified safety CPU project is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback that is stored in the out parameter.
        /// </summary>
        /// <param name="newVersion">The suggested new version.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new version is valid, false otherwise.</returns>
        bool IsSystemVersionValid(string newVersion, out ValidatorFeedback feedback);
    }
}
