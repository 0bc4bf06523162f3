using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Unit Syntax, which does not need the explicit setting of the issue positions. 
    /// </summary>
    internal interface IUnitSyntaxCheck
    {
        /// <summary>
        /// Checks, if a certain Ident has an undesired state. 
        /// This is done at the analysis and compile phase. For coherence to ArrayAccessChecks, we use the same logging and state detection strategy.
        /// This means, that we are only able to set the position on compilation phase.
        /// At analysis, we also need to provide an UID and which will repeat issue and set as soon we are at compilation phase.
        /// </summary>
        /// <param name="uid"> 
        /// Unique id of the PlusStatement to find the index statement in the UIdList</param>.
        /// <param name="ident"> 
        /// Identifier, whose signature is to be checked.</param>
        /// <param name="state"> 
        /// The IdentState to check. An Ident can be in several states at the same time.</param>
        /// <param name="errorInfoList"> 
        /// List of errors, which are to be added by this method.</param>
        /// <returns> If there is no error added, returns true. </returns>
        bool CheckUnitIdentStates(int uid, IIdent ident, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates state, IList<ErrorInfo> errorInfoList);

        /// <summary>
        /// Provides an ErrorInfo for Array Access Errors.
        /// </summary>
        /// <param name="uid">ProcessValueUId/ExpressionUId should be unknown at this point.</param>
        /// <param name="ident">The Expression.</param>
        /// <param name="state">The State of the Expression.</param>
        /// <returns>An ErrorInfoObject.</returns>
        ErrorInfo GetErrorInfoFromUnitIdentState(int uid, IIdent ident, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates state);

    } //interface IUnitSyntaxCheck
}
