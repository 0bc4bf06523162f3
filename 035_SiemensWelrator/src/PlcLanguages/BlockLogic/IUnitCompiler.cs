using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for a PLUSifier.
    /// </summary>
    [PublicUse]
    public interface IUnitCompiler
    {
        /// <summary>
        /// Get programming language of the compiler
        /// </summary>
        ProgrammingLanguage Language { get; }

        /// <summary>
        /// Context of the code if available
        /// </summary>
        string Context { get; }

        /// <summary>
        /// Returns the compiled code
        /// </summary>
        byte[] Compilation { get; }

        /// <summary>
        /// Returns the syntactical text
        /// </summary>
        string SyntacticalText { get; }

        /// <summary>
        /// Returns the syntactical text of the compilation of the code
        /// </summary>
        string SyntacticalTextAbsolute { get; }

        /// <summary>
        /// Attaches a compileUnit (e.g. PSL-OB)
        /// </summary>
        /// <param name="compileUnit">The compile unit to attach</param>
        /// <returns>true if compile unit supported</returns>
        bool Attach(ICompileUnit compileUnit);

        /// <summary>
        /// Compiles the unit
        /// </summary>
        bool Compile();

        /// <summary>
        /// Called in case of compile abortion. This methods must be called from within a lifeList Visitor.
        /// </summary>
        void CompileAborted();

        /// <summary>
        /// Converts a list to a new language
        /// </summary>
        /// <param name="language">Programming language</param>
        bool ConvertTo(ProgrammingLanguage language);

        /// <summary>
        /// Is called before the code changes in the PSL and prepares for an <see cref="UpdateForEdit(OperandUpdateInfo[],UpdateForEditToken)">UpdateForEdit</see> by collecting additional information from the code.
        /// </summary>
        /// <param name="invalidIdents">List of Idents which will be removed.</param>
        /// <returns>The returned token has to be supplied to <see cref="UpdateForEdit(OperandUpdateInfo[],UpdateForEditToken)">UpdateForEdit</see></returns>
        [NotNull]
        UpdateForEditToken PrepareForEdit(IList<IdentCheckResult> invalidIdents);

        /// <summary>
        /// Is called after the code changes and doesn't update MC7.
        /// </summary>
        /// <param name="changedIdents">Info which Idents changed before the change.</param>
        /// <param name="updateForEditToken">Returned by some previous <see cref="PrepareForEdit">PrepareForEdit</see> call</param>
        /// <returns>true on success</returns>
        bool UpdateForEdit([NotNull] OperandUpdateInfo[] changedIdents, [NotNull] UpdateForEditToken updateForEditToken);

        /// <summary>
        /// Is called after the code changes, but before compile. Should therefore update MC7.
        /// </summary>
        /// <param name="updateInfos">Info which Ident changed how</param>
        /// <param name="updateCalls">If <c>true</c>, every body inside the <c>CompileUnit</c> which might call body containing <c>updateInfos</c> will be updated recursively </param>
        /// <returns>true on success</returns>
        bool UpdateMake([NotNull] OperandUpdateInfo[] updateInfos, bool updateCalls);

        /// <summary>
        /// Is called after the code changes, but before compile. Should therefore update MC7.
        /// </summary>
        /// <param name="updateInfos">Info which Ident changed how</param>
        /// <returns>true on success</returns>
        bool Update([NotNull] OperandUpdateInfo[] updateInfos);

        /// <summary>
        /// Updates all calls within this sourceCode
        /// </summary>
        /// <param name="callUpdateType">Type of update needed </param>
        /// <param name="updateAllCallsStructure">Object holding information about the names of pervasive ifcs</param>
        /// <param name="modified">true if somwething was changed </param>
        /// <returns>false if the update cannot be performed</returns>
        bool UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified);

        /// <summary>
        /// Returns the call update type for the call
        /// </summary>
        /// <param name="uid">The session-UID of the call whose type should be calculated</param>
        /// <returns>the required update type for this call</returns>
        CallUpdateType GetCallUpdateType(int uid);

        /// <summary>
        /// Updates the call with the given update type
        /// </summary>
        /// <param name="callUpdateType">The update type</param>
        /// <param name="uid">The session-UID of the call whose type should be calculated</param>
        /// <param name="xml">the optional information of the call</param>
        /// <param name="keepOldAndForce">true if the update must force update OB with cycle-error.</param>
        /// <param name="uIDProvider">Provides new UIDs that are not in use yet for <see cref="ICompileUnit"/></param>
        /// <returns>true if the call was found and the update was successful</returns>
        bool UpdateCall(CallUpdateType callUpdateType, int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider = null);
    }
}
