using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.Utilities;


namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Determines whether an observed object resides in the safety subtype folder.
    /// <remarks>
    /// This property is invariant (normally opposite to most properties here).
    /// It relays on an additional attribute, so that this property is decoupled from implementation details in the object
    /// frame.
    /// In other words the API presented to this assembly ensure life time for any object it passes while this property
    /// retains state.
    /// </remarks>
    /// </summary>
    internal class IsSafetySubtypeProperty : DomainPropertyBase<ICoreObject>
    {
        #region Overrides of DomainPropertyBase<ICoreObject>

        /// <inherit cref="DomainPropertyBase{T}"/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // Every subject is in the domain; the folder test in GetValueCore decides the answer.
            return ClassifierResult.IsInDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            // The result comes from an attribute check in the shared utilities.
            return CommonUtilities.IsSafetySubtype(subject);
        }
        #endregion
    }
}
