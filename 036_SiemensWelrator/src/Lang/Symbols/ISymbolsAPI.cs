using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.Symbols
{
	/// <summary>
	/// Helper class to ensure that the semantic tree of a target object is consistent
	/// </summary>
	public interface ISemanticTreeConsistencyValidator
	{
		/// <summary>
		/// Ensures that the semantic tree of the target object is consistent. 
		/// If the semantic tree is not consistent, the symbol resolution is
		/// triggered again.
		/// </summary>
		/// <param name="targetCoreObject">target object to be validated</param>
		/// <returns>tuple of bool indicating whether the validation was successful and a string</returns>
		(bool, string) ValidateSemanticTreeOfTarget(ICoreObject targetCoreObject);
		/// <summary>
		/// The callback receives the same pair as the tuple returned by the synchronous variant.
		/// </summary>
		void ValidateSemanticTreeOfTargetAsync(ICoreObject targetCoreObject, Action<bool, string> callBack);
	}

    /// <summary>
    /// Provides the ability to queue objects of which the semantic tree shall be validated at some later point in time 
    /// together with support to disable validation if needed.
    /// </summary>
    public interface IDelayedSemanticTreeConsistencyValidator
    {
        /// <summary>
        /// Marks the object (usually a target) to get it semantic tree validated at a later point in time in order to
        /// prevent unnecessary semantic tree validations to be executed immediately (e.g. while still busy make-ing).
        /// </summary>
        void QueueSemanticTreeValidation(ICoreObject target);

        /// <summary>
        /// Validation is disabled as long as the result of this method (IDisposable) is alive.
        /// </summary>
        IDisposable SuppressValidation();
    }
}
