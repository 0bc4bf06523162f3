/*
 * Wraps a TIS watch point so that the debug interface can attach data addresses and register reads
 * to one code address within a watch job. Init supplies the TIS watch point, the code address and
 * the owning job. Until then, AppendDataAddress returns WrongParameter, GetRegister returns null
 * and Mask returns only the stored mask. Each successful append or register read builds a
 * DebugValue bound to the job's device and adds it to a lazily created value list, which
 * ResetValues resets in one call.
 */
using Siemens.Welrator.PlcLanguages.TisServer;
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    #region Implementierung IDebugWatchPoint

    public class DebugWatchPoint : PLInterface.PLDebug.IDebugWatchPoint, IDisposable
    {
        ITisWatchPoint m_TisWatchPoint;
        DebugCodeAddress m_CodeAddress;
        DebugWatchJob m_WatchJob;
        /// <summary>
        /// Register mask requested by the caller. The Mask getter reports only those of its bits
        /// that the TIS watch point has also enabled.
        /// </summary>
        PLInterface.PLDebug.RegisterMask m_RegisterMask;
        DebugValueList m_ValueList;
        /// <summary>
        /// Created on first access, so ResetValues and the append paths never see a null list.
        /// </summary>
        internal DebugValueList ValueList
        {
            get {   if (m_ValueList == null)
                        m_ValueList = new DebugValueList();
                    return m_ValueList; }
        }

        internal ITisWatchPoint TisWatchPoint
        {
            get { return m_TisWatchPoint; }
        }

        public DebugWatchPoint()
        {
            m_TisWatchPoint = null;
            m_CodeAddress = null;
            m_WatchJob = null;
            m_ValueList = null;
            m_RegisterMask = 0;
        }

        /// <summary>
        /// A TIS data address takes the value path. Failing that, any register selection other than
        /// RegisterAll takes the register path. Everything else is rejected. On any failure
        /// debugValue stays null and nothing is added to the list.
        /// </summary>
        public PLInterface.PLDebug.AppendJobResult AppendDataAddress(PLInterface.PLDebug.IDebugDataAddress address, out PLInterface.PLDebug.IDebugValue debugValue)
        {
            debugValue = null;
            ITisValue newTisValue = null;
            DebugDataAddress dataAddress = address as DebugDataAddress;
            if (dataAddress == null)
                return PLInterface.PLDebug.AppendJobResult.WrongParameter;
            ITisDataAddress tisDataAddress = dataAddress.GetTisDataAddressWatch();
            if (m_TisWatchPoint != null && tisDataAddress != null)
            {
                // I/O range addresses cannot be watched here and are rejected before the TIS watch
                // point is touched.
                if (tisDataAddress.Range == Range.io)
                {
                    return PLInterface.PLDebug.AppendJobResult.WrongParameter;
                }
                TisResult tisResult = m_TisWatchPoint.AppendValue(tisDataAddress, out newTisValue);
                if (tisResult != TisResult.tisResult_ok)
                {
                    if (tisResult == TisResult.tisResult_noMemory)
                        return PLInterface.PLDebug.AppendJobResult.NoMemory;
                    return PLInterface.PLDebug.AppendJobResult.Error;
                }
            }
            else if (m_TisWatchPoint != null && dataAddress.Register != PLInterface.PLDebug.RegisterMask.RegisterAll)
            {
                // On plus devices the mask stays BN, and SetRegisterMask is never called.
                TisResult tisResult;
                RegisterMask tisRegisterMask = RegisterMask.BN;
                if (Job.Device.IsPlusDevice == true)
                {
                    // Plus devices accept only RegisterAllLR; any other register selection is
                    // rejected.
                    if (dataAddress.Register != PLInterface.PLDebug.RegisterMask.RegisterAllLR)
                        return PLInterface.PLDebug.AppendJobResult.WrongParameter;
                }
                else
                {
                    // Any bit in the upper 16 bits selects no TIS register. For example,
                    // 0x00010000 shifted right by 16 gives 1, so the mask becomes none. Otherwise
                    // the low bits are limited to RegisterMask.all.
                    if ((uint)dataAddress.Register >> 16 != 0)
                    {
                        tisRegisterMask = RegisterMask.none;
                    }
                    else
                    {
                        tisRegisterMask = (RegisterMask)((int)dataAddress.Register & (int)RegisterMask.all);
                    }
                    RegisterMask watchPointRegisterMask = m_TisWatchPoint.GetRegisterMask();
                    // ORing keeps the registers that earlier appends enabled, so adding one
                    // register never disables another.
                    watchPointRegisterMask |= tisRegisterMask;
                    tisResult = m_TisWatchPoint.SetRegisterMask(watchPointRegisterMask);
                    if (tisResult != TisResult.tisResult_ok)
                    {
                        if (tisResult == TisResult.tisResult_noMemory)
                            return PLInterface.PLDebug.AppendJobResult.NoMemory;
                        return PLInterface.PLDebug.AppendJobResult.Error;
                    }
                }

                // A failed register read is reported as WrongParameter, not as Error or NoMemory.
                tisResult = m_TisWatchPoint.GetRegisterValue(tisRegisterMask, out newTisValue);
                if (tisResult != TisResult.tisResult_ok)
                    return PLInterface.PLDebug.AppendJobResult.WrongParameter;
            }
            else
            {
                return PLInterface.PLDebug.AppendJobResult.WrongParameter;
            }

            DebugValue newValue = new DebugValue();
            // Needs a non-null job, because its device is cast to DebugDevice for the value.
            newValue.Init(newTisValue, m_WatchJob, (DebugDevice)m_WatchJob.Device);
            newValue.DataAddress = address;
            ValueList.Append(newValue);
            debugValue = newValue;

            return PLInterface.PLDebug.AppendJobResult.Ok;
        }

        /// <summary>
        /// Same as the out overload, but collapses every non-Ok result into null.
        /// </summary>
        public PLInterface.PLDebug.IDebugValue AppendDataAddress(PLInterface.PLDebug.IDebugDataAddress address)
        {
            PLInterface.PLDebug.IDebugValue debugValue;
            PLInterface.PLDebug.AppendJobResult appendJobResult = AppendDataAddress(address, out debugValue);
            if (appendJobResult != PLInterface.PLDebug.AppendJobResult.Ok) //Fehler aufgetaucht
                return null;
            return debugValue;
        }

        public PLInterface.PLDebug.IDebugCodeAddress CodeAddress
        {
            get { return m_CodeAddress; }
        }

        /// <summary>
        /// Afterwards Job returns null. m_TisWatchPoint keeps its reference, so calls that check
        /// only that field still reach the detached TIS object.
        /// </summary>
        public void Detach()
        {
            if (m_WatchJob != null)
            {
                m_WatchJob.DetachWatchPoint(this);
                m_WatchJob = null;
            }

            if (m_TisWatchPoint != null)
            {
                m_TisWatchPoint.Detach();
            }
        }

        public PLInterface.PLDebug.IDebugValue GetRegister(PLInterface.PLDebug.RegisterMask register)
        {
            if (m_TisWatchPoint == null)
                return null;

            // Builds its own data address for the register so that the returned value reports
            // which register it holds.
            DebugDataAddress address = new DebugDataAddress(m_WatchJob.Device as DebugDevice);
            address.Register = register;

            DebugValue value = new DebugValue();
            value.DataAddress = address;

            RegisterMask tisRegisterMask = RegisterMask.BN;
            // Plus devices keep the BN mask. Other devices map the register with the same
            // upper-16-bit rule used in AppendDataAddress.
            if (Job.Device.IsPlusDevice == false)
            {
                if ((uint)address.Register >> 16 != 0)
                {
                    tisRegisterMask = RegisterMask.none;
                }
                else
                {
                    tisRegisterMask = (RegisterMask)((int)address.Register & (int)RegisterMask.all);
                }
            }

            ITisValue tisValue = null;
            TisResult tisResult = m_TisWatchPoint.GetRegisterValue(tisRegisterMask, out tisValue);
            if (tisResult != TisResult.tisResult_ok)
                return null;

            // A value whose Init fails is discarded and never added to the list.
            if (value.Init(tisValue, m_WatchJob, m_WatchJob.Device as DebugDevice) == false)
                return null;

            ValueList.Append(value);

            return value;
        }

        public PLInterface.PLDebug.IDebugWatchJob Job
        {
            get { return m_WatchJob; }
        }

        public PLInterface.PLDebug.RegisterMask Mask
        {
            get
            {
                if (m_TisWatchPoint != null)
                {
                    // The intersection of the TIS mask and the requested mask: a bit counts only
                    // if both have it set.
                    return (PLInterface.PLDebug.RegisterMask)((int)m_TisWatchPoint.GetRegisterMask() & (int)m_RegisterMask);
                }
                return m_RegisterMask;
            }

            set
            {
                // The stored mask is replaced, but the TIS mask is only ORed with it, so bits can
                // be added there and never removed. The result of SetRegisterMask is ignored.
                m_RegisterMask = value;
                if (m_TisWatchPoint != null)
                {
                    RegisterMask tisRegisterMask = m_TisWatchPoint.GetRegisterMask();
                    tisRegisterMask = (RegisterMask)((int)tisRegisterMask | (int)m_RegisterMask);
                    m_TisWatchPoint.SetRegisterMask(tisRegisterMask);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds no resources of its own. Dispose releases nothing and does not detach.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public override string ToString()
        {
            string tostring = "";
            if (m_CodeAddress != null)
            {
                tostring += string.Format("CodeAddress = ({0}), ", m_CodeAddress.ToString());
            }
            // Reads the field rather than the ValueList property, so ToString reports 0 without
            // creating the list.
            tostring += string.Format("RegisterMask = {0}, ValueListSize = {1}", m_RegisterMask.ToString(), (m_ValueList != null ? m_ValueList.GetSize() : 0));
            return tostring;
        }

        /// <summary>
        /// Must run before the watch point is used, since the append, register and mask paths
        /// depend on these three references.
        /// </summary>
        internal void Init(ITisWatchPoint tisWatchPoint, DebugCodeAddress codeAddress, DebugWatchJob watchJob)
        {
            m_TisWatchPoint = tisWatchPoint;
            m_CodeAddress = codeAddress;
            m_WatchJob = watchJob;
        }

        /// <summary>
        /// Resets the values through the ValueList property, creating an empty list if none exists
        /// yet.
        /// </summary>
        internal void ResetValues()
        {
            ValueList.ResetValues();
        }
    }
    #endregion
}
