using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.TechTrace.Editor.Common;
using System.Linq;

namespace Siemens.TechTrace.Device.Plc.S71500 {

    #region Class IdentDepositoryResolver

    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Class IdentDepositoryResolver
    /// </summary>
    internal sealed class IdentDepositoryResolver: IIdentResolver {

        #region Fields

        private readonly IIdentDepository                                       m_IdentDepository;
        /// <summary>
        /// Maps the old ref-id of a renamed operand to its new ref-id.
        /// </summary>
        private readonly PEDictionary<int, int>                                 m_RefIdDictionary;

        #endregion

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of the IdentDepositoryResolver class
        /// </summary>
        /// <param name="identDepository">The ident depository</param>
        /// <param name="operandUpdateInfos">An enumeration of describing ident changes</param>
        public IdentDepositoryResolver(IIdentDepository identDepository, System.Collections.Generic.IEnumerable<OperandUpdateInfo> operandUpdateInfos) {
            ExceptionHelper.ThrowIfNull(identDepository, "identDepository");
            ExceptionHelper.ThrowIfNull(operandUpdateInfos, "operandUpdateInfos");

            this.m_IdentDepository = identDepository;
            this.m_RefIdDictionary = new PEDictionary<int, int>();
            // Only infos whose reason is DeclarationSolved are mapped. Add throws if two such
            // infos have the same old ref-id.
            foreach (var operandUpdateInfo in operandUpdateInfos.Where(operandUpdateInfo => operandUpdateInfo.Reason == SyntaxCheckReason.DeclarationSolved)) {
                this.m_RefIdDictionary.Add(operandUpdateInfo.OldRefId, operandUpdateInfo.NewRefId);
            }
        }

        #region Interface IIdentResolver

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Returns the ident with the specified ref-id from the ident depository
        /// </summary>
        /// <param name="refId">The ref-id of the desired ident</param>
        /// <returns>The ident from the ident depository</returns>
        IIdent IIdentResolver.Get(int refId) {

            int newRefId;
            // A ref-id with no mapping is passed to the depository unchanged. The mapping is
            // applied once, not followed through a chain of renames.
            return this.m_RefIdDictionary.TryGetValue(refId, out newRefId)
                ? this.m_IdentDepository.Get(newRefId)
                : this.m_IdentDepository.Get(refId);
        }

        #endregion
    }

    #endregion
}
