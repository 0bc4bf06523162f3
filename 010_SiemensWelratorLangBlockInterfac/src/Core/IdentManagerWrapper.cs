using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Util;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.Core {
    /// <summary>
    /// Wraps an ident manager. It releases the loaded-idents handle only when this object loaded it
    /// through the declaration constructor.
    /// </summary>
    internal sealed class IdentManagerWrapper : IIdentManagerWrapper, IDisposable {
        private IIdentManagerCookie m_IdentManagerRef;

        public IIdentFactoryInternal IdentFactory => (IIdentFactoryInternal) IdentManager.IdentFactory;
        /// <summary>
        /// This flag is static, so DisableMissingIdentCheck affects every instance until the
        /// returned handle is disposed.
        /// </summary>
        private static bool m_DisableMissingIdentCheck = false;

        public IIdentManagerExternal IdentManager { get; }

        public IdentManagerWrapper(IIdentManagerExternal identManager) {
            IdentManager = identManager;
        }

        /// <summary>
        /// Create IdentManager by given Declaration class.
        /// Storage manager from Decl will be used for creation.
        /// </summary>
        public IdentManagerWrapper(IDeclarationStorage decl) {
            IdentManager = decl.StorageManager.GetIdentManager();
            // Keeps the handle so Dispose can release the idents loaded here; the other
            // constructor leaves it null.
            m_IdentManagerRef = IdentManagerStaticHelper.LoadIdents(IdentManager);
        }

        public void Dispose() {
            if (m_IdentManagerRef != null) {
                m_IdentManagerRef.Dispose();
                m_IdentManagerRef = null;
            }
        }

        public IList GetIdentsOfNetwork(int networkRefId) {
            return IdentManager.GetIdentsOfNetwork(networkRefId);
        }

        public IIdent Get(int refId, bool throwOnError = false) {
            var ident = IdentManager.Get(refId);
            // Throws only when the caller asks for it and no disable scope is active; otherwise a
            // missing ident gives null.
            if (!m_DisableMissingIdentCheck && throwOnError && ident == null)
                throw new BlockInterfaceException($"Ident with RefID {refId} not found.");
            return ident;
        }

        public IIdent CreateConstantUsage(string input, CrossRefAccessKind accessKind, int uid) {
            // A new location uses network id 0 and the given uid; RemoveXRefLocation deletes with
            // the same 0/uid pair.
            var location = new CrossRefLocation(accessKind, 0, string.Empty, 0, 0, uid, false);
            var info = IdentExtensions.ParseIdentInfo(input);
            IIdent ident;
            if (!info.IsNamedValue) {
                ident = IdentFactory.CreateIdent(location, info.IdentNameParts.Select(a => new PathElement(a)).ToArray(),
                    info.OperandScope);
            }
            else {
                var namedValue = IdentFactory.CreateNamedValueIdent(location,
                    info.IdentNameParts.Select(a => new PathElement(a)).ToArray(), info.IdentName, info.OperandScope);
                ident = namedValue;
            }

            //Reuse ident is only allowed for operands without storage (global, local, nvt)
            if (ident is ISimaticStorage) {
                //Delete the usage again, because ident8in-use is not allowed, because it can cause a ref id overflow error.
                //See <AllOper_ConstInvalidInput_FirstidentInUse.plcblock> 
                ident.DeleteLocation(location.NetId, location.UId);
                ident = null;
            }

            //if no reused operan was found, a new one is created.
            ident ??= IdentFactory.CreateIdent(location, info.IdentName, info.OperandScope);

            // Creation failure is reported as an exception, so callers never receive null.
            if (ident == null)
                throw new BlockInterfaceException("Failed to create xRef location with UID " + uid + " for usage " +
                                                  input);
            return ident;
        }

        public IIdent CreateNamedValueUsage(IInitInfo nvtInitInfo, CrossRefAccessKind accessKind, int uid) {
            var xReflocation = new CrossRefLocation(accessKind, 0, string.Empty, 0, 0, uid, false);
            //construct the correct identname for global style namedValueTypeIdents
            var accessInfo = nvtInitInfo.NamedValueAccess;
            var pathElementCount = accessInfo.PathElements.Length;
            var pathElements = new PathElement[pathElementCount];
            for (var i = 0; i < pathElementCount; i++) {
                // PathElement is assigned field by field inside the array, so the element type
                // must be a struct for this to compile.
                pathElements[i].Element = accessInfo.PathElements[i];
            }

            var namedValueName = accessInfo.NamedValueName;
            var scope = accessInfo.Scope;
            var nvtIdent = IdentFactory.CreateNamedValueIdent(xReflocation, pathElements, namedValueName, scope);
            //sometimes it can happen, that the macro nvt is not already "resolved", so it still expects a named value access and results in no ident being created.
            //Otherwise it's just a constant, so create an ident for it
            var result = nvtIdent ?? IdentFactory.CreateIdent(xReflocation, namedValueName, scope);
            if (result == null) {
                throw new BlockInterfaceException("Failed to create xRef location with UID " + uid + " for usage " +
                                                  namedValueName);
            }

            return result;
        }

        public void RemoveXRefLocation(int refId, int uid) {
            var ident = Get(refId);
            ident?.DeleteLocation(0, uid);
        }

        /// <summary>
        /// Dispose the returned handle to restore the previous flag value; nested scopes restore in
        /// reverse order.
        /// </summary>
        public IDisposable DisableMissingIdentCheck() {
            var oldValue = m_DisableMissingIdentCheck;
            m_DisableMissingIdentCheck = true;
            return PlcLanguages.Utilities.OnDispose.Invoke(() => { m_DisableMissingIdentCheck = oldValue; });
        }

        /// <summary>
        /// Checks if the ident has the old location. If yes then a copy of the old location is added with new UID and changed Refid to the new refId
        /// </summary>
        /// <param name="refId">RefId of the Ident</param>
        /// <param name="oldUId">UID of the existing XRef Location</param>
        /// <param name="newUId">New UID for the copied XRef Location</param>
        /// <returns>returns true if the ident was found and the location was copied successfully </returns>
        public bool AddAdditionalXRefLocation(int refId, int oldUId, int newUId) {
            var ident = Get(refId);
            if (ident == null)
                return false;
            var existingXrefLoc = ident.GetXRefLocation(oldUId);
            // GetXRefLocation returns a default location on no match, so a UId mismatch means the
            // old location does not exist.
            if (existingXrefLoc.UId != oldUId)
                return false;

            // The copy keeps the access kind, name and hidden flag, but resets network id and the
            // two position fields to 0.
            var newXrefLoc = new CrossRefLocation(existingXrefLoc.AccessKind, 0, existingXrefLoc.Name, 0, 0, newUId,
                existingXrefLoc.Hidden);
            ident.AddLocation(newXrefLoc);
            return true;
        }
    }
}
