/*
 * Translates gate-type enum values between the internal GateTypeInternal space and the public
 * GateType space, in both directions, through one shared lazily created instance. Each lookup
 * first checks a not-mappable list, then an explicit pair table, and otherwise casts the
 * underlying number straight across. Only values that differ between the two enums therefore need
 * table entries. The constructor fills both tables, and Dispose clears and nulls them, after which
 * the lookups cannot be used.
 */
using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.GateTypeMapper
{
    internal sealed class Mapper : IMapper, IDisposable
    {
        /// <summary>
        /// Explicit internal-to-public pairs; any key here overrides the default numeric cast in
        /// GetGateType.
        /// </summary>
        private IDictionary<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType> m_GateTypeInternalToGateType = (IDictionary<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType>)new PEDictionary<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType>();
        /// <summary>
        /// Internal values listed here make GetGateType return its fixed fallback result before the
        /// pair table is consulted.
        /// </summary>
        private IList<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal> m_NotMappableGateTypeInternal = (IList<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal>)new List<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal>();
        private IDictionary<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal> m_GateTypeToGateTypeInternal = (IDictionary<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal>)new PEDictionary<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal>();
        private IList<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType> m_NotMappableGateType = (IList<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType>)new List<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType>();
        /// <summary>
        /// Held weakly, so once no caller keeps a strong reference the garbage collector may
        /// reclaim the instance, and the next GetInstance builds a fresh one.
        /// </summary>
        private static WeakReference<Mapper> m_Instance = new WeakReference<Mapper>((Mapper)null);
        /// <summary>
        /// Guards creation in GetInstance so that concurrent first callers end up sharing a single
        /// instance.
        /// </summary>
        private static object m_Lock = new object();
        private bool disposed;

        /// <summary>
        /// Both tables are filled here because the lookups read them with no lazy initialisation.
        /// </summary>
        private Mapper()
        {
            this.InitGateTypeToGateTypeInternal();
            this.InitGateTypeInternalToGateType();
        }

        /// <summary>
        /// Must stay the mirror of InitGateTypeInternalToGateType: ConvertRoot maps to
        /// MultiRungRoot here and MultiRungRoot maps back to ConvertRoot there, so a round trip
        /// returns the starting value.
        /// </summary>
        private void InitGateTypeToGateTypeInternal()
        {
            this.m_GateTypeToGateTypeInternal.Add(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.ConvertRoot, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.MultiRungRoot);
        }

        private void InitGateTypeInternalToGateType()
        {
            this.m_GateTypeInternalToGateType.Add(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.MultiRungRoot, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.ConvertRoot);
        }

        private void Dispose(bool disposing)
        {
            // Repeat calls return early, so disposing twice is harmless.
            if (this.disposed)
                return;
            if (disposing)
            {
                this.m_GateTypeInternalToGateType.Clear();
                this.m_GateTypeInternalToGateType = (IDictionary<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType>)null;
                this.m_NotMappableGateTypeInternal.Clear();
                this.m_NotMappableGateTypeInternal = (IList<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal>)null;
                this.m_GateTypeToGateTypeInternal.Clear();
                this.m_GateTypeToGateTypeInternal = (IDictionary<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal>)null;
                this.m_NotMappableGateType.Clear();
                this.m_NotMappableGateType = (IList<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType>)null;
            }
            this.disposed = true;
        }

        public static Mapper GetInstance()
        {
            Mapper target;
            // Fast path that skips the lock when a live instance already exists.
            if (!Mapper.m_Instance.TryGetTarget(out target))
            {
                lock (Mapper.m_Lock)
                {
                    // Checked again under the lock, because another thread may have created and
                    // stored an instance between the first check and taking the lock.
                    if (!Mapper.m_Instance.TryGetTarget(out target))
                    {
                        target = new Mapper();
                        Mapper.m_Instance.SetTarget(target);
                    }
                }
            }
            return target;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }

        public Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType GetGateType(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal gateTypeInternal)
        {
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType gateType;
            // For example, MultiRungRoot is found in the table and yields ConvertRoot, while any
            // unlisted value keeps its underlying number, so internal value N becomes GateType N.
            if (this.m_NotMappableGateTypeInternal.Contains(gateTypeInternal))
                gateType = (Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType)197;
            else if (!this.m_GateTypeInternalToGateType.TryGetValue(gateTypeInternal, out gateType))
                gateType = (Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType)gateTypeInternal;
            return gateType;
        }

        public Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal GetGateTypeInternal(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType gateType)
        {
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal gateTypeInternal;
            // Not-mappable public values become Undef, and otherwise the same table-then-cast
            // order as GetGateType applies, so ConvertRoot yields MultiRungRoot.
            if (this.m_NotMappableGateType.Contains(gateType))
                gateTypeInternal = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Undef;
            else if (!this.m_GateTypeToGateTypeInternal.TryGetValue(gateType, out gateTypeInternal))
                gateTypeInternal = (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal)gateType;
            return gateTypeInternal;
        }
    }
}
