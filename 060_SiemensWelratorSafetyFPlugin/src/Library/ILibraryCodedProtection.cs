using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.FPlugin.Library
{
	/// <summary>
	/// Entry point of library coded protection: protecting source code, resetting and assigning
	/// B-signature values, and verification.
	/// </summary>
	internal interface ILibraryCodedProtection
	{
		/// <summary>
		/// Protects and invalidates the CFC source code.
		/// If the block is involved in the coded identification, the CFC source code is protected.
		/// Otherwise, the CFC source code is invalidated.
		/// </summary>
		void Protect(IFCodeBlock codeBlock);

		/// <summary>
		/// Resets all bsignature related values in user constants to zero.
		/// </summary>
		void ResetBSignatureValuesInUserConstants(IOfflineBlockBase block);

		/// <summary>
		/// Assign bsigntature values to user constants for all tracers of the structured source code.
		/// </summary>
		void AssignBSignatureValuesToUserConstants(IOfflineBlockBase block,
			IBSignatureViolationResolver violationResolver);

		/// <summary>
		/// Assign bsigntature value to user constants of one tracer of the structured source code.
		/// </summary>
		void AssignBSignatureValueToUserConstant(IOfflineBlockBase block, IFDataMember dataMember,
			IBSignatureViolationResolver violationResolver);

		/// <summary>
		/// resets all tracer related values in code constants to zero.
		/// </summary>
		void ResetTracerValues(IOfflineBlockBase block);

		/// <summary>
		/// Verifies, if the current filesystem B-signatures correspond to the new ones to be set in the block.
		/// Return a violation resolver, which gets verifies for each violations is can resolve, if executed 
		/// with the resolve method.
		/// </summary>
		IBSignatureViolationResolver VerifyBSignatures(IEngineeringBlock block, ILibraryPrepareTasks libraryPrepareTasks);

		/// <summary>
		/// Gets all used local user constants of the block's structured source code.
		/// </summary>
		/// <returns>List of datamembers</returns>
		IEnumerable<IFDataMember> GetAllUsedLocalConstants(IOfflineBlockBase block);

		/// <summary>
		/// Determines if a user constant is explicitly used by a tracer (only for Ex_Trc*).
		/// </summary>
		bool IsUserConstantExplicitlyUsed(IFDataMember dataMember);

		/// <summary>
		/// Creates a BSignature value converter used for conversion from the BSignature 32bit representation to a desired 
		/// simatic datatype representation.
		/// </summary>
		ICodedProtectionValueConverter CreateValueConverter(Lang.Types.DOLExternal.TypeSystem.TypeClass targetType);

        /// <summary>
        /// Creates the DriverBlockBSignatureReader to list in all known bsignatrues related with CodedIdentification 
        /// </summary>
	    IDriverBlocksBSignatureRepositoryUpdate GetSignatureRepositoryUpdate();
        /// <summary>
        /// Gives read access to the coded identification violations.
        /// </summary>
        ICodedIdentificationViolationReader GetCodedIdentificationViolationReader();
    }
}
