namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// represents the part of the instruction that handles the compatible version change
    /// </summary>
    internal class CompatibleVersionChangeAdaption
    {
        /// <summary>
        /// instruction ident object of Instruction Ident Manager
        /// </summary>
        private readonly IInstructionPrivate m_InstructionIdent;

        /// <summary>
        /// current result check
        /// </summary>
        private IdentStates m_CurrentCheckResult;

        /// <summary>
        /// Initializes a new instance of the CompatibleVersionChangeAdaption class.
        /// </summary>
        /// <param name="instructionIdent">
        /// instruction ident
        /// </param>
        internal CompatibleVersionChangeAdaption(IInstructionPrivate instructionIdent)
        {
            this.m_InstructionIdent = instructionIdent;
        }

        /// <summary>
        /// adaption of the compatible version
        /// </summary>
        /// <param name="currentCheckResult">
        /// current check result
        /// </param>
        internal void Adapt(IdentStates currentCheckResult)
        {
            // The check result is kept in a field because the private helpers below read it.
            this.m_CurrentCheckResult = currentCheckResult;

            // Only instructions flagged for a forced update on the current target are adapted at
            // all.
            if (this.IsNotAffectedByCompatibleVersionChange())
            {
                return;
            }

            // If the linked proxy already has the current system version id, relinking is skipped.
            if (this.VersionIdUnchanged())
            {
                return;
            }

            this.ExchangeProxy();
        }

        /// <summary>
        /// exchanges the proxy in Ident
        /// </summary>
        private void ExchangeProxy()
        {
            ICoreObject newProxy = this.GetProxyForLinkage();
            if (newProxy == null)
            {
                // If no proxy could be copied, the instruction keeps its existing link.
                return;
            }

            this.m_InstructionIdent.SetLinkToProxy(newProxy, false);
        }

        /// <summary>
        /// creates proxy, links it to the instruction and adds it to the pnv
        /// </summary>
        /// <returns>
        /// returns created proxy 
        /// </returns>
        private ICoreObject GetProxyForLinkage()
        {
            // A compatible current version is copied from the current system version; otherwise
            // the proxy of the ident's own version is copied instead.
            if (!this.CurrentSystemVersionIsIncompatibleToIdentVersion())
            {
                return this.CopyProxyOfCurrentSystemVersionToProject();
            }

            return this.CopyOriginProxyOfIdentToProject();
        }

        /// <summary>
        /// copies the origin proxy of that ident version to the project
        /// </summary>
        /// <returns>
        /// returns the copied origin proxy 
        /// </returns>
        private ICoreObject CopyOriginProxyOfIdentToProject()
        {
            return this.m_InstructionIdent.LibElementServices.CopyProxyToPnv();
        }

        /// <summary>
        /// copies the proxy of the current version to the project
        /// </summary>
        /// <returns>
        /// returns the copied proxy of the current version  
        /// </returns>
        private ICoreObject CopyProxyOfCurrentSystemVersionToProject()
        {
            return this.m_InstructionIdent.LibElementServices.CopyProxyOfCurrentVersionToPnv();
        }

        /// <summary>
        /// checks if the current system version is incompatible to the version of the ident
        /// </summary>
        /// <returns>
        /// true if the current system version is incompatible, the version of the ident
        ///                 is not found, NotCompatible64 flag is set. Otherwise false.
        /// </returns>
        private bool CurrentSystemVersionIsIncompatibleToIdentVersion()
        {
            // Either a sub-version inconsistency or the LibPathNotCompatible64 flag counts as
            // incompatible.
            return this.m_CurrentCheckResult.HasFlag(IdentStates.SubVersionInconsistency)
                   || this.m_CurrentCheckResult.HasFlag(IdentStates.LibPathNotCompatible64);
        }

        /// <summary>
        /// checks if the version guid of the linked proxy is the second source for the current 
        ///                 system version id.
        /// </summary>
        /// <returns>
        /// true if both are equal, otherwise false
        /// </returns>
        private bool VersionIdUnchanged()
        {
            Guid currentSystemVersionId = this.GetCurrentSystemVersionId();
            Guid linkedProxyVersionId = this.GetLinkedProxyVersionId();

            return currentSystemVersionId.Equals(linkedProxyVersionId);
        }

        /// <summary>
        /// Gets the VersionId of the linked proxy.
        /// </summary>
        /// <returns>The VersionId of the linked proxy.</returns>
        private Guid GetLinkedProxyVersionId()
        {
            return this.m_InstructionIdent.LibElementServices.GetVersionIdOfLinkedProxy();
        }

        /// <summary>
        /// Gets the system version id.
        /// </summary>
        /// <returns>The system version id.</returns>
        private Guid GetCurrentSystemVersionId()
        {
            var stringOfCurrentSystemGuid = this.m_InstructionIdent.LibElementServices.GetCurrentVersionGuidString();

            // A missing version string maps to Guid.Empty; a malformed non-empty string makes the
            // Guid constructor throw FormatException.
            return string.IsNullOrEmpty(stringOfCurrentSystemGuid)
                ? Guid.Empty
                : new Guid(stringOfCurrentSystemGuid);
        }

        /// <summary>
        /// checks if this instruction is not affected by a compatible system library change
        ///                 which exchanged one library version by a new one, which is compatible to the old one
        /// </summary>
        /// <returns>
        /// true if the adaption is not applicable, otherwise false
        /// </returns>
        private bool IsNotAffectedByCompatibleVersionChange()
        {
            // The forced-update flag is looked for both in the passed check result and in the
            // ident's stored state; missing from both means no adaption.
            return !this.m_CurrentCheckResult.HasFlag(IdentStates.Incompatibilities_ForcedUpdate_OnCurrentTarget)
                   && !this.m_InstructionIdent.IdentState.HasFlag(IdentStates.Incompatibilities_ForcedUpdate_OnCurrentTarget);
        }
    }
}
