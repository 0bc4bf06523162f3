using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.VariableViolations;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Library.Hooks
{
	// provides the methods to be called during the CFC compilation
	internal interface ILibraryPrepareTasks
	{
		/// <summary>
		/// Determines, if the pre and post process should be executed.
		/// To be done by the user specifiying TestMode. 
		/// ILibraryPrepareTasks.NeedPrePostProcessing will be executed by the compiler
		/// but not executed in the test environment!!!
		/// </summary>
        bool NeedPrePostProcessing(IOfflineBlockBase blockBase);

        /// <summary>
        /// Assigns the file internal view to the passed in complete block.
        /// </summary>
        /// <returns>true, if the values of the repository have changed</returns>
        bool UpdateAllCodedIdentificationContent(IEngineeringBlock block);

        /// <summary>
        /// Updates the repository concerning the signature values
        /// </summary>
        /// <returns>true, if the value has changed</returns>
        bool UpdateCodedIdentificationContent(IEngineeringBlock block, IBSignature signature);

		/// <summary>
		/// Assign B-signature values to the user constants of a structured control source code
		/// </summary>
		void AssignBSignatureValuesToUserConstants(IEngineeringBlock block);

		/// <summary>
		/// Assigne the coded interface values (id, value) of the tracers and their user constants
		/// used in the structured source code.
		/// </summary>
		IVariableViolations AssignCodedInterfaceValues(IOfflineBlockBase block);

		/// <summary>
		/// Writes the propagation expectation values into the block.
		/// </summary>
		void AssignPropagationExpectations(IOfflineBlockBase block);

		/// <summary>
		/// block is passed by ref, so the implementation may replace the caller's block reference.
		/// </summary>
		void AssignIfConstantsToBlock(ref IEngineeringBlock block);

		/// <summary>
		/// Verifies, if the current filesystem B-signatures correspond to the new ones to be set in the block.
		/// Return a violation resolver, which gets verifies for each violations is can resolve, if executed 
		/// with the resolve method.
		/// </summary>
		IBSignatureViolationResolver VerifyBSignatures(IEngineeringBlock block, LibraryCreationMode libraryCreationMode);

        /// <summary>
        /// Returns whether the context is valid; the violations come back through the out parameter
        /// and the text goes into violationTable.
        /// </summary>
        bool ValidateCodedIdentificationContext(LibraryCreationMode libraryCreationMode, StringBuilder violationTable, out IEnumerable<ICodedIdentificationViolation> violations);
        /// <summary>
        /// Same check for one block and one B-signature.
        /// </summary>
        bool IsValidInContextOfCodedIdentification(IEngineeringBlock block, IBSignature bSignature, out IEnumerable<ICodedIdentificationViolation> violations);

        bool IsBlockInvolvidInCodedIdentification(IEngineeringBlock block);

        
        /// <summary>
        /// Updates the repository and validates the result in one call.
        /// </summary>
        void UpdateRepositoryAndValidate();

        /// <summary>
        /// As UpdateRepositoryAndValidate, for the value of a single signature.
        /// </summary>
        void UpdateRepositorySignatureValueAndValidate(IBSignature signature);

		/// <summary>
		/// Writes the communication constants into the block.
		/// </summary>
		void AssignCommunicationConstantsToBlock(IOfflineBlockBase block);
    }
}
