using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.Utilities;


namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Determines whether an observed object resides in the safety IO blocks folder.
    /// <remarks>
    /// This property is invariant (normally opposite to most properties here).
    /// It relays on an additional attribute, so that this property is decoupled from implementation details in the object
    /// frame.
    /// In other words the API presented to this assembly ensure life time for any object it passes while this property
    /// retains state.
    /// </remarks>
    /// </summary>
    internal class IsSafetySystemIOBlocksProperty : DomainPropertyBase<ICoreObject>
    {
        #region Overrides of DomainPropertyBase<ICoreObject>

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // Every subject is in the domain; whether it lies in the IO blocks folder is decided
            // by the value.
            return ClassifierResult.IsInDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            // The result comes from the shared folder check.
            return CommonUtilities.IsInSafetySystemIoBlockFolder(subject);
        }
        #endregion
    }
}
