/*
 * Violation records and their resolver: each violation carries message text and can resolve
 * itself, and the resolver collects violations, reports whether there are any and their message,
 * and can recreate a B-signature.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature
{
	internal interface IBSignatureViolation
    {
        string Violation { get; }
        void ResolveViolation();
    }

	internal interface IBSignatureViolationResolver
	{
		/// <summary>
		/// Resolves the violation by calling the ResolveViolation method of each IBSignatureViolation registered.
		/// </summary>
		void ResolveViolations();

		void AddViolation(IBSignatureViolation violation);

		bool HasViolations { get; }

		string ViolationMessage { get; }

		/// <summary>
		/// The resolver also carries the prepare tasks, the engineering block and whether that
		/// block is involved in coded identification.
		/// </summary>
		ILibraryPrepareTasks LibraryPrepareTasks { get; }

        bool IsBlockInvolvedInCodedIdentification { get; }
        /// <summary>
        /// RecreateBSignature takes a persisted B-signature together with the identifier mapping
        /// that ties it to a block member.
        /// </summary>
        void RecreateBSignature(IPersistedBSignature persistedBSignature, ILibraryIdentifierMapping mapping);

	    IEngineeringBlock Block { get; }
    }
}
