/*
 * Builds access-info objects for the actual and formal parameters of a call. SetCallee has to run
 * first for each callee: it records the callee interface and type class and resets the three local
 * instance pointers. Callers then set those pointers before GetFormalInfos reads them.
 * GetActualInfos picks an info type from the operand and caches results per ident until Init
 * clears the cache, while GetCalleeInterfaceLen gives the byte size of one area of the callee's
 * interface. TempActualAccessInfo is an actual info whose sizes are plain stored values.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager;
using PublicBlockInterface = Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class ParameterManager : PlcLanguages.BlockLogic.Compiler.ParameterManager.IParameterManager
    {
        /// <summary>
        /// Set only by SetCallee; GetCalleeInterfaceLen dereferences it, so calling that method
        /// before SetCallee throws.
        /// </summary>
        private IBlockInterfaceInfo m_CalleeInterface;        

        // Because the calculation is not too expensive we use a cache     
        private Dictionary<IIdent, ActualAccessInfo> m_ActualInfoCache = new Dictionary<IIdent, ActualAccessInfo>();

        private const int c_BlockPtrOwnInst = 2;
        private const int c_BlockPtrOwnInstRtTypeSafe = 3;
        private const int c_BlockPtrOwnInstNRtTypeSafe = 4;

        public INativeIdent LocalPtrFormalInstRetainTS { get; set; }
        public INativeIdent LocalPtrFormalInstClassic { get; set; }
        public INativeIdent LocalPtrFormalInstVolatileTS { get; set; }

        /// <summary>
        /// Stays Invalid until SetCallee runs, and is copied into every FormalAccessInfo.
        /// </summary>
        private TypeClass m_CalleeType = TypeClass.Invalid;

        /// <summary>
        /// The own-instance pointers an STL call hands its address registers through: AR1 (the
        /// callee instance) in the classic one, AR2 in the retain one, AR2's offset in the
        /// non-retain one (the three areas the instance pointers are kept for).
        /// </summary>
        public StlRegisterParameterAreas STLParameterArea { get; } = new StlRegisterParameterAreas();

        public sealed class StlRegisterParameterAreas
        {
            public ParameterArea STLAR1q => ParameterArea.Classic;
            public ParameterArea STLAR2q => ParameterArea.Retain;
            public ParameterArea STLAR2offsetq => ParameterArea.NonRetain;
        }

        public ParameterManager()
        {
        }

        /// <summary>
        /// Clears only the cache; callee state and local pointers are kept.
        /// </summary>
        internal void Init()
        {
            m_ActualInfoCache.Clear();
        }

        IActualAccessInfo IParameterManager.GetActualInfos(IIdent access, bool useCache)
        {
            return GetActualInfos(access, useCache);
        }

        /// <summary>
        /// With useCache true, an ident seen before returns the same instance, so changes one
        /// caller makes to it are seen by the next; a null access is never cached.
        /// </summary>
        internal ActualAccessInfo GetActualInfos(IIdent access, bool useCache = true)
        {
            ActualAccessInfo info;
            if (useCache && access != null && m_ActualInfoCache.TryGetValue(access, out info))
            {                
                return info;
            }

            TypeClass origOpType = TypeClass.Invalid;
            IOperand accessOp = access as IOperand;

            if (accessOp?.Type != null)
            {
                origOpType = accessOp.Type.TypeClass;
            }

            // References to or dereferences of an FBT get a variable-index info when an array
            // access sequence is needed, else an instance info; FB, SFB and FBT operands and the
            // own block get an instance info; everything else gets a variable-index or plain info
            // by the same array test.
            if (PlusExpandUtilities.IsAccessRef_ToOrDerefOfFBT(accessOp))
            {
                info = PlusExpandUtilities.NeedsArrayAccessSequence(access) ? (ActualAccessInfo)new ActualVariableIndexAccessInfo() : new ActualInstanceOfAccessInfo();
            }
            else
            {
                switch (origOpType)
                {
                    case TypeClass.FB:
                    case TypeClass.SFB:
                    case TypeClass.FBT:
                        {
                            info = new ActualInstanceOfAccessInfo();
                        }
                        break;
                    default:
                        if (access is IThisBlock)
                        {
                            info = new ActualInstanceOfAccessInfo();
                        }
                        else
                        {
                            info = PlusExpandUtilities.NeedsArrayAccessSequence(access) ? (ActualAccessInfo)new ActualVariableIndexAccessInfo() : new ActualAccessInfo();
                        }
                        break;
                }
            }

            // Operand is null when access is not an IOperand.
            info.Operand = access as IOperand;

            // The earlier lookup guarantees the key is absent whenever useCache is true, so Add
            // does not throw here.
            if (access != null && useCache)
            {
                m_ActualInfoCache.Add(access, info);
            }

            return info;
        }        

        /// <summary>
        /// NativeLocation is filled only for DB-pointer scope and only from the pointer matching
        /// the area: Temp takes the classic pointer, NrtTemp the volatile one and RtTemp the retain
        /// one; other areas or unset pointers leave it as the info was created.
        /// </summary>
        internal FormalAccessInfo GetFormalInfos(IBlockParameterInfo formalParameter)
        {
            FormalAccessInfo info;
            if (formalParameter.Type.TypeClass == TypeClass.SFB
                || formalParameter.Type.TypeClass == TypeClass.FB
                || formalParameter.Type.TypeClass == TypeClass.FBT)
            {
                info = new FormalInstanceOfInfo(formalParameter);
            }
            else
            {
                info = new FormalAccessInfo(formalParameter);
            }

            info.CalleeType = m_CalleeType;

            if (info.AccessPointerScope == OperandScope.DBPtr)
            {
                switch (info.ParameterArea)
                {
                    case ParameterArea.Temp:
                        if (LocalPtrFormalInstClassic != null)
                        {
                            info.NativeLocation = (int)LocalPtrFormalInstClassic.Number;
                        }
                        break;
                    case ParameterArea.NrtTemp:
                        if (LocalPtrFormalInstVolatileTS != null)
                        {
                            info.NativeLocation = (int)LocalPtrFormalInstVolatileTS.Number;
                        }
                        break;
                    case ParameterArea.RtTemp:
                        if (LocalPtrFormalInstRetainTS != null)
                        {
                            info.NativeLocation = (int)LocalPtrFormalInstRetainTS.Number;
                        }
                        break;
                }
            }

            return info;
        }

        /// <summary>
        /// Resolves the callee's type operand through the callee's own ident manager, reads the
        /// area size from its block memory layout and converts it with CalcSizeInBytes.
        /// </summary>
        internal int GetCalleeInterfaceLen(ParameterArea interfaceArea)
        {
            var typeOp = (ITypeOperand)m_CalleeInterface.IdentManager.Get(m_CalleeInterface.TypeOperandRefId);            

            var blockInterface = typeOp.GetMemberDataView().BlockMemoryLayout;
            var areaSize = ((PublicBlockInterface.MemoryLayout.IBlockMemorySizes)blockInterface.Block).GetAreaSize(interfaceArea);
            return PlusExpandUtilities.CalcSizeInBytes(areaSize);
        }

        /// <summary>
        /// Resetting the local pointers keeps those of a previous callee from being used for this
        /// one; the actual-info cache is not cleared here.
        /// </summary>
        internal void SetCallee(IBlockInterfaceInfo calleeInterface)
        {
            LocalPtrFormalInstClassic = null;
            LocalPtrFormalInstRetainTS = null;
            LocalPtrFormalInstVolatileTS = null;
            m_CalleeInterface = calleeInterface;
            m_CalleeType = ((IOperand)calleeInterface.IdentManager.Get(calleeInterface.TypeOperandRefId)).Type.TypeClass;
        }
    }

    /// <summary>
    /// Each getter returns exactly what was last assigned, which is 0 until a value is set.
    /// </summary>
    internal class TempActualAccessInfo : ActualAccessInfo
    {
        private int m_SizeCl;

        internal override int SizeInBytesCl
        {
            get
            {
                return m_SizeCl;
            }
            set
            {
                m_SizeCl = value;
            }
        }

        private int m_SizeTs;
        
        internal override int SizeInBytesTs
        {
            get
            {
                return m_SizeTs;
            }
            set
            {
                m_SizeTs = value;
            }
        }
    }
}
