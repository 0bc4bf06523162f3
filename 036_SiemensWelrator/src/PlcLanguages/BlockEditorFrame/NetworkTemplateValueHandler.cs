/*
 * Reads and writes the template values of instruction usages within the single network whose id is
 * fixed at construction. Each call registers with the ident manager inside a using block, so the
 * registration is released even when an exception is thrown. It then fetches the ident for refId
 * as an IInstruction and throws if none exists. Temporary idents are skipped. Otherwise the call
 * delegates to the usage located by the network id and uId.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public class NetworkTemplateValueHandler : INetworkTemplateValueHandler
    {
        public NetworkTemplateValueHandler(IIdentManagerExternal identManager, int netId)
        {
            if (identManager == null)
                throw new ArgumentNullException("identManager");

            m_IdentManager = identManager;
            m_NetId = netId;
        }

        #region INetworkTemplateValueHandler Members

        public IList<TemplateValue> GetTemplateValues(int refId, int uId)
        {
            using (var identManagerCookie = m_IdentManager.Register(IdentManagerRegisterMode.ReadOnlyNoTaskId))
            {
                // A direct cast: an ident that is not an IInstruction throws InvalidCastException
                // here, while a null passes through to the check below.
                var ident = (IInstruction)identManagerCookie.IdentManager.Get(refId);
                if (ident == null)
                    throw new InvalidOperationException("The IInstruction ident is mandatory to write the template values.");
                // Temporary idents are treated as having no template values.
                if (ident.IsTemporaryIdent())
                    return new TemplateValue[0];
                // Returns an empty array when there is no usage at this network/uId location, or
                // when the handler returns null, so callers never receive null.
                return ident.GetInstructionUsageForLocation(m_NetId, uId)?.TemplateValueHandler.GetTemplateValues() ?? new TemplateValue[0];
            }
        }

        public void SetTemplateValues(int refId, int uId, IList<TemplateValue> templateValues, string typeOfCompiler,
            bool sortTemplateValueList = true, bool forceWrite = false)
        {
            using (var identManagerCookie = m_IdentManager.Register(IdentManagerRegisterMode.ReadOnlyNoTaskId))
            {
                var ident = (IInstruction)identManagerCookie.IdentManager.Get(refId);
                if (ident == null)
                    throw new InvalidOperationException("The IInstruction ident is mandatory to write the template values.");
                // Writes to temporary idents are dropped silently, matching the empty read above.
                if (ident.IsTemporaryIdent())
                    return;

                // The sort and force flags are passed through unchanged; they default to sorting
                // on and forcing off.
                InstructionExtension.SetTemplateValueCompilerSelectorAndImplementation(ident, m_NetId, uId, templateValues, 
                    typeOfCompiler, sortTemplateValueList, forceWrite);
            }
        }

        #endregion // INetworkTemplateValueHandler Members


        private readonly IIdentManagerExternal m_IdentManager;
        private readonly int m_NetId;
    }
}
