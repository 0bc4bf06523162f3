using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
    /// <summary>
    /// IIdent-Cache which is recreated every new debug tree building cycle.
    /// </summary>
    /// <remarks>
    /// This class is responsible for clearing the previously cached IIdent instances
    /// and should only be called from the thread which owns the IIdentManagerCookie.
    /// </remarks>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "multiple DOL namespaces are inevitable")]
    internal class IdentCacheFacade : IDisposable, IIdentCacheFacade
    {
        /// <summary>
        /// Every argument is required. The constructor registers with the ident manager and the
        /// block ident cache, and each registration returns a cookie that Dispose releases.
        /// </summary>
        public IdentCacheFacade(IIdentManager identManager, IWorkingContext workingContext, IDebugBlockIdentCache debugBlockIdentCache, VELVOTROInfo target)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if (debugBlockIdentCache == null)
            {
                throw new ArgumentNullException("debugBlockIdentCache");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // PreserveExisting is passed so that registering this facade keeps the idents that
            // already exist in the ident manager.
            m_IdentManagerCookie = identManager.Register(IdentManagerRegisterMode.PreserveExisting);
            m_WorkingContext = workingContext;
            m_DebugBlockIdentCacheCookie = debugBlockIdentCache.Register();
            m_Target = target;

            // IdentInfo supplies the register names and accumulator operands. Without it no
            // register or accumulator can be created, so construction fails here.
            IdentInfo = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo();
            if (IdentInfo == null)
            {
                throw new DebugInformationException("Missing IdentInfo");
            }

            // This call reads Target.ControllerTarget and WorkingContext, so it has to stay after
            // both fields are assigned.
            CreateNewIdentDepository();
        }

        /// <summary>
        /// Retrieve provider of register name and accu number operand infos.
        /// </summary>
        private IIdentInfo IdentInfo { get; }

        /// <summary>
        /// Retrieve cached IIdentManager held by cookie.
        /// (IIdentManager is just a COM aggregate).
        /// </summary>
        private IIdentManager IdentManager
        {
            get
            {
                // Each read through this property makes sure the native heap is initialized before
                // the manager is used. Callers therefore never see an uninitialized manager.
                IIdentManager identManager = (IIdentManager)m_IdentManagerCookie.IdentManager;
                EnsureNativeHeapIsInitialized(identManager);
                return identManager;
            }
        }

        /// <summary>
        /// Retrieve cached IWorkingContext.
        /// </summary>
        private IWorkingContext WorkingContext => m_WorkingContext;

        /// <summary>
        /// Retrieve cached IDebugBlockIdentCache.
        /// </summary>
        private IDebugBlockIdentCache DebugBlockIdentCache => m_DebugBlockIdentCacheCookie.DebugBlockIdentCache;

        /// <summary>
        /// Retrieve cached VELVOTROInfo.
        /// </summary>
        private VELVOTROInfo Target => m_Target;

        /// <summary>
        /// Retrieve cached IIdentDepository from an earlier retrieval.
        /// </summary>
        private IIdentDepository IdentDepository => (IIdentDepository)m_IdentDepositoryCookie.IdentManager;

        /// <summary>
        /// Ensure native heap is initialized.
        /// </summary>
        /// <param name="identManager">The IIdentManager to ensure is initialized.</param>
        private static void EnsureNativeHeapIsInitialized(IIdentManager identManager)
        {
            // DoPreCompileProcedures runs only when the manager is not already inside compile
            // procedures, so repeated reads do not start it twice. A null manager is skipped.
            if (identManager != null && !identManager.InsideCompileProcedures)
            {
                identManager.DoPreCompileProcedures();
            }
        }

        private void CreateNewIdentDepository()
        {
            // The depository is loaded by name from the DLC manager. A null result stops
            // construction with a DebugInformationException.
            var identDepository = (IIdentDepository)WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.IdentDepository");
            if (identDepository == null)
            {
                throw new DebugInformationException("IIdentDepository creation was not possible.");
            }
            // The depository cookie is bound to the controller target and is released in Dispose.
            m_IdentDepositoryCookie = identDepository.Register(Target.ControllerTarget);
        }

        #region IDisposable members

        private bool m_Disposed;
        private IIdentManagerCookie m_IdentManagerCookie;
        private IWorkingContext m_WorkingContext;
        private IDebugBlockIdentCacheCookie m_DebugBlockIdentCacheCookie;
        private IIdentManagerCookie m_IdentDepositoryCookie;
        private VELVOTROInfo m_Target;

        /// <summary>
        /// Public members call this first, so a call after disposal throws ObjectDisposedException.
        /// </summary>
        private void CheckDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (m_Disposed)
            {
                return;
            }

            // Cookies and lists are released only on the disposing path. The object is marked
            // disposed either way.
            if (disposing)
            {
                m_IdentManagerCookie.Dispose();
                m_IdentManagerCookie = null;

                m_WorkingContext = null;

                m_DebugBlockIdentCacheCookie.Dispose();
                m_DebugBlockIdentCacheCookie = null;

                m_IdentDepositoryCookie.Dispose();
                m_IdentDepositoryCookie = null;

                m_CreatedRegisterIdents.Clear();
                m_CreatedRegisterIdents = null;

                m_CreatedAccuIdents.Clear();
                m_CreatedAccuIdents = null;

                m_Target = null;
            }

            m_Disposed = true;
        }

        #endregion

        #region IIdentCacheFacade members

        private IList<INativeRegister> m_CreatedRegisterIdents = new List<INativeRegister>();
        private IList<INativeIdent> m_CreatedAccuIdents = new List<INativeIdent>();
        private readonly PEDictionary<int, INativeIdent> m_CreateAccuKnownRequests = new PEDictionary<int, INativeIdent>();
        private readonly PEDictionary<RegisterName, IDictionary<TypeClass, INativeRegister>> m_CreateNativeRegisterRequests = new PEDictionary<RegisterName, IDictionary<TypeClass, INativeRegister>>();

        /// <summary>
        /// Retrieve a native register from the given parameters, create it if it does not already exist.
        /// </summary>
        /// <param name="registerName">The register name for which to find or create the native register.</param>
        /// <param name="operandType">The operand type for which to find or create the native register.</param>
        /// <returns>The found or created native register.</returns>
        private INativeRegister GetNewNativeRegister(RegisterName registerName, TypeClass operandType)
        {
            // Create native register
            INativeRegister newNativeRegister = ((INativeIdentFactory)IdentManager.IdentFactory).CreateNativeRegister(registerName, operandType);
            // The lookup uses the name and type class as reported by the factory-created register,
            // not the raw arguments.
            INativeRegister nativeRegister = FindExistingNativeRegister(newNativeRegister.RegisterName, newNativeRegister.Type.TypeClass);
            if (nativeRegister == null)
            {
                // Deposit operand in identDepository and register the ident in identDepository as an output
                nativeRegister = IdentDepository.DepositNativeRegister(newNativeRegister.RegisterName, newNativeRegister.Type.TypeClass);
            }
            // The factory register is only a temporary, so its reference is released whether an
            // existing register was reused or a new one was deposited.
            newNativeRegister.DeleteReference();
            newNativeRegister = null;
            m_CreatedRegisterIdents.Add(nativeRegister);
            return nativeRegister;
        }

        /// <summary>
        /// Retrieves an already created native register from the cache.
        /// </summary>
        /// <param name="registerName">The register name for which to find an already created native register.</param>
        /// <param name="operandType">The operand type for which to find an already created native register.</param>
        /// <returns>The found native register, null if none could be found.</returns>
        private INativeRegister FindExistingNativeRegister(RegisterName registerName, TypeClass operandType)
        {
            INativeRegister nativeRegister = null;
            foreach (INativeRegister register in m_CreatedRegisterIdents)
            {
                if (register.RegisterName == registerName && register.Type.TypeClass == operandType)
                {
                    nativeRegister = register;
                    break;
                }
            }
            return nativeRegister;
        }

        /// <summary>
        /// Attempts to find a previously requested native register given the specified parameters.
        /// </summary>
        /// <param name="registerName">The register name of the requested register.</param>
        /// <param name="operandType">The operand type of the requested register.</param>
        /// <returns>The previously requested register which matches the given parameters, null if no such register could be found.</returns>
        private INativeRegister FindCachedNativeRegisterRequest(RegisterName registerName, TypeClass operandType)
        {
            INativeRegister nativeRegister = null;
            IDictionary<TypeClass, INativeRegister> registerByOperandType;

            // The request cache has two levels, register name and then operand type class. A
            // missing or null inner dictionary counts as a miss.
            if (m_CreateNativeRegisterRequests.TryGetValue(registerName, out registerByOperandType) && registerByOperandType != null)
            {
                registerByOperandType.TryGetValue(operandType, out nativeRegister);
            }

            return nativeRegister;
        }

        /// <summary>
        /// Caches the given native register, given the specified search parameters.
        /// </summary>
        /// <param name="registerName">The register name of the native register to cache.</param>
        /// <param name="operandType">The operand type of the native register to cache.</param>
        /// <param name="nativeRegister">The selected native register to cache.</param>
        private void CacheNativeRegisterRequest(RegisterName registerName, TypeClass operandType, INativeRegister nativeRegister)
        {
            // A null register is never cached, so a later request with the same key tries again.
            if (nativeRegister != null)
            {
                IDictionary<TypeClass, INativeRegister> registerByOperandType;

                if (!m_CreateNativeRegisterRequests.TryGetValue(registerName, out registerByOperandType) || registerByOperandType == null)
                {
                    registerByOperandType = new PEDictionary<TypeClass, INativeRegister>();
                    m_CreateNativeRegisterRequests.Add(registerName, registerByOperandType);
                }

                // Once a register is cached for a key, later calls do not replace it.
                if (registerByOperandType != null && !registerByOperandType.ContainsKey(operandType))
                {
                    registerByOperandType.Add(operandType, nativeRegister);
                }
            }
        }

        /// <summary>
        /// Retrieves an already created native from the cache.
        /// </summary>
        /// <param name="compareIdent">The ident to search for in the cache.</param>
        /// <returns>The found native ident, null if none could be found.</returns>
        private INativeIdent FindExistingNative(INativeIdent compareIdent)
        {
            INativeIdent nativeIdent = null;
            foreach (INativeIdent ident in m_CreatedAccuIdents)
            {
                // Two accumulator idents count as the same only when type class, location, scope
                // and number all match.
                if (ident.Type.TypeClass == compareIdent.Type.TypeClass &&
                    ident.Location == compareIdent.Location &&
                    ident.Scope == compareIdent.Scope &&
                    ident.Number == compareIdent.Number)
                {
                    nativeIdent = ident;
                    break;
                }
            }
            return nativeIdent;
        }

        /// <summary>
        /// Create a new ACCU if a ACCU with the given parameters does not already exist.
        /// </summary>
        /// <param name="number">The ACCU number for which to find or create the accumulator native ident.</param>
        /// <returns>The found or created accumulator native ident.</returns>
        private INativeIdent GetNewAccu(int number)
        {
            // The ident from IdentInfo is a temporary. Its fields are copied into the deposited
            // ident, and then its reference is released below.
            INativeIdent accu = IdentInfo.GetACCU(IdentManager, number);
            INativeIdent nativeIdent = FindExistingNative(accu);
            if (nativeIdent == null)
            {
                // Number is cast to int for the depository call. Only newly deposited accumulators
                // are added to the created list.
                nativeIdent = IdentDepository.DepositNativeIdent(accu.Type.TypeClass, accu.Location, accu.Scope, (int)accu.Number);
                m_CreatedAccuIdents.Add(nativeIdent);
            }
            accu.DeleteReference();
            return nativeIdent;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public IIdent GetDebugIdentFromRefId(int refId)
        {
            CheckDisposed();

            return DebugBlockIdentCache.GetIdentFromRefId(refId);
        }

        public IDebugBlockIdentCache GetDebugBlockIdentCache()
        {
            CheckDisposed();

            return DebugBlockIdentCache;
        }

        public IIdentManager GetIdentManager()
        {
            CheckDisposed();

            return IdentManager;
        }

        public INativeRegister CreateNativeRegister(RegisterName registerName, TypeClass operandType)
        {
            CheckDisposed();

            // The request cache is checked first. GetNewNativeRegister creates and releases a
            // factory register on every call, so a cached hit avoids that work.
            INativeRegister nativeRegister = FindCachedNativeRegisterRequest(registerName, operandType);
            if (nativeRegister == null)
            {
                nativeRegister = GetNewNativeRegister(registerName, operandType);
                CacheNativeRegisterRequest(registerName, operandType, nativeRegister);
            }

            return nativeRegister;
        }

        public INativeRegister CreateNativeRegister(RegisterMask registerMask, TypeClass operandType)
        {
            CheckDisposed();

            INativeRegister nativeRegister = null;
            RegisterName registerName;
            // A mask that maps to no register name returns null and leaves both register caches
            // untouched.
            if (IdentInfo.TryGetRegisterNameFromRegisterMask(registerMask, out registerName))
            {
                nativeRegister = CreateNativeRegister(registerName, operandType);
            }

            return nativeRegister;
        }

        public ISimpleAccess CreateSimpleAccess(OperandRange range, OperandWidth width, TypeClass type, ushort byteNr, ushort bitNr)
        {
            CheckDisposed();

            // Calculate memory address (byte address * 8 + bit position)
            uint memoryAddress = ((uint)byteNr * 8) + bitNr;

            // Create operand, set individual properties
            ISimpleAccess operand = ((IIdentFactory)IdentManager.IdentFactory).CreateSimpleAccess(null, range, memoryAddress, width, SimpleAccessModifier.None);

            // The operand is created with a bit address, byte number times 8 plus bit number. For
            // example, byte 3, bit 5 gives 3 * 8 + 5 = 29. The bit number is not limited to 0-7,
            // so byte 0, bit 9 gives the same address as byte 1, bit 1. Both inputs are ushort, so
            // the largest result fits in uint.
            ISimpleAccess depositedOperand = (ISimpleAccess)IdentDepository.DepositIdent(operand);
            // The depository returns its own instance. The locally created operand is released,
            // and only the deposited one is returned.
            operand.DeleteReference();
            operand = null;

            return depositedOperand;
        }

        public INativeIdent CreateACCU(int number)
        {
            INativeIdent nativeIdent;
            // Accumulators are cached by number, so repeated requests for one number return the
            // same ident. A null result is not cached.
            if (!m_CreateAccuKnownRequests.TryGetValue(number, out nativeIdent))
            {
                nativeIdent = (GetNewAccu(number));
                if (nativeIdent != null)
                {
                    m_CreateAccuKnownRequests.Add(number, nativeIdent);
                }
            }

            return nativeIdent;
        }

        #endregion
    }
}
