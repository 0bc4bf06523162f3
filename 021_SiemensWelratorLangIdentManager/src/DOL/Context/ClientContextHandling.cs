/*
 * Resolves the IIdentManagerContext for an ident container. It follows the container's inverse
 * link to its host object, reads the context-provider GUID stored on the container, and looks that
 * GUID up in a cached map of provider DLC service ids. It then loads that DLC and asks it for the
 * host's context. The map is built from the meta infos of DLCs that declare
 * IIdentManagerContextProvider and is kept in static fields shared by all callers. It is rebuilt
 * only when it is missing or when the mocked-unit-test flag differs from the one recorded at the
 * last build.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Model.Idents;
using System;
using PEC = Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Context
{
    internal static class ClientContextHandling
    {
        /// <summary>
        /// Provider DLCs announce their GUID as a keyword with this prefix, and the text after the
        /// prefix becomes the map key; for example, "IdentManagerContextProviderGUID:abc" yields
        /// the key "abc".
        /// </summary>
        private const string s_KeywordPrefix = @"IdentManagerContextProviderGUID:";
        private static PEDictionary<string, string> s_IdentManagerContextProviderDlcs = null;
        /// <summary>
        /// Holds MockedUnitTestContext.IsRunning as it was when the map was built, so switching
        /// between mocked and real runs discards the cached map.
        /// </summary>
        private static bool s_ForMockedTests = false;

        internal static IIdentManagerContext GetClientContext_ForIdentContainer(ICoreObject identContainer, IWorkingContext workingContext)
        {
            var clientObj = identContainer.GetLinkedObject(IdentContainerData.IdentContainerInverse);

            // The provider builds the context from the host object, so a container without a host
            // fails here, before any DLC is loaded.
            if (clientObj == null)
            {
                throw new PEC("Could not retrieve host object for identContainer");
            }

            var ctxProvider = LoadClientContextProvider(identContainer, workingContext);
            return ctxProvider.GetIdentManagerContext(clientObj);
        }

        private static IIdentManagerContextProvider LoadClientContextProvider(ICoreObject identContainer, IWorkingContext workingContext)
        {
            var managerStorage = new ManagerStorageObjectUsingObjectFrame(identContainer);
            var providerGuid = managerStorage.ContextProviderGuid;

            // Makes sure the map exists before the lookup below reads it.
            LoadAndCache_ContextProviderDictionary(workingContext);

            string serialized;
            s_IdentManagerContextProviderDlcs.TryGetValue(providerGuid, out serialized);

            // A GUID that no provider keyword registered ends in an IdentManagerException that
            // names the GUID.
            if (serialized == null)
            {
                throw new PEC(@"Could not find IIdentManagerContextProvider Dlc for Guid " + providerGuid);
            }

            var loadedDlc = workingContext.DlcManager.Load(serialized);
            // The cast throws InvalidCastException if the loaded DLC does not implement
            // IIdentManagerContextProvider.
            return (IIdentManagerContextProvider) loadedDlc;
            
        }

        private static void LoadAndCache_ContextProviderDictionary(IWorkingContext workingContext)
        {
            if ((s_IdentManagerContextProviderDlcs != null) && (s_ForMockedTests == MockedUnitTestContext.IsRunning))
            {
                return;
            }
            var loadFilter = new DlcLoadFilter {InterfaceIds = new[] { typeof(IIdentManagerContextProvider).FullName }};
            var dlcMetaInfos = workingContext.DlcManager.FindDlcMetaInfos(loadFilter);
            var identManagerContextProviderDlcs = new PEDictionary<string, string>();
            foreach (var metaInfo in dlcMetaInfos)
            {
                foreach (var identManagerKeyword in metaInfo.KeywordsEnumerable)
                {
                    if (identManagerKeyword.StartsWith(s_KeywordPrefix, StringComparison.Ordinal))
                    {
                        var providerGuid = identManagerKeyword.Substring(s_KeywordPrefix.Length);
                        identManagerContextProviderDlcs.Add(providerGuid, metaInfo.ServiceId);
                    }
                }
            }
            // The new map replaces the cached one only after it is fully built, and the flag is
            // stored together with it.
            s_IdentManagerContextProviderDlcs = identManagerContextProviderDlcs;
            s_ForMockedTests = MockedUnitTestContext.IsRunning;
        }
    }
}
