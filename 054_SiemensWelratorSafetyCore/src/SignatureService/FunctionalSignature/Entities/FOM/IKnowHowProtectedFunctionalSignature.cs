namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM
{
    using System;
    using System.Text;

    using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
    using Siemens.Welrator.Safety.Interface.Utilities;

    /// <summary>
    /// Functional signature that is one "Know-How Protected" block
    /// </summary>
    public interface IKnowHowProtectedFunctionalSignature
    {
        /// <summary>
        /// Gets the Knowhow protected signature data. Leave the data null if don`t want to update this Functional Signature.
        /// </summary>
        IKnowHowProtectedFunctionalSignatureData Data { get; set; }

        /// <summary>
        /// Removes functional signature from database.
        /// </summary>
        void Remove();

        /// <summary>
        /// Triggered, when the element is disposed.
        /// </summary>
        event EventHandler ObjectDisposed;

        /// <summary>
        /// Gets the recalculated ExternalReferencesSystemSignature values.
        /// For all calls on referenced global DB checks, if it still fits to expected signatures. If not, new expected signatures will be calculated for every global DB call.
        /// Relevant to ensure functional safety regarding Diversity on system level.
        /// The online should analogously call the same recalculate method.
        /// </summary>
        /// <returns> recalculated ExternalReferencesSystemSignature values. </returns>
        uint GetRecalculatedExternalReferencesSystemSignature(IDiverseModuleBitAddresses diverseModuleBitAddresses, StringBuilder debugStringBuilder = null);

        /// <summary>
        /// Same as GetRecalculatedExternalReferencesSystemSignature but additionally to it it writes the func sig to data.ReferenceSystemSignatureImpactDebugString.
        /// </summary>
        void UpdateRecalculatedExternalReferencesSystemSignatureWithDebug(IDiverseModuleBitAddresses diverseModuleBitAddresses);
    
        /// <summary>
        /// sets the version back (also in user data) that is stated to be false but is actually true originally
        /// <param name="fromVersion"> the originalVersion to return. </param>
        /// </summary>
        void ReconfigureFalseVersionAssumption(KnowHowProtectedFunctionalSignatureDataVersion fromVersion);
    }
}
