using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>
    /// A PROFINET IO system seen by the isochronous mode. Its number is its "PositionNumber", its position number
    /// that of its IO controller interface. The application cycle (ms) is the interface's send clock
    /// ("PnIoSendClockFactor" steps of 0.03125 ms) times the IO system's factor ("PnIsoCacf", 1 .. 14). The delay of
    /// the isochronous OB lies between the time the sync domain gives for the valid start ("PnIsoTcaValid", ns) and
    /// the application cycle. Which IO system leads follows the send clock alignment of the CPU's interfaces; an
    /// interface that is itself an IO device follows the outer IO system.
    /// </summary>
    internal class ProfinetIsoIOSystem : IIsoIOSystem, IIsochronInfo
    {
        private const double c_SendClockStepMs = 0.03125;
        private const double c_NsPerMs = 1000000.0;
        private const double c_CycleTolerance = 1e-6;

        private readonly IConfigObject m_IoSystem;

        public ProfinetIsoIOSystem(IConfigObject ioSystem)
        {
            m_IoSystem = ioSystem ?? throw new ArgumentNullException(nameof(ioSystem));
        }

        private IConfigObject ControllerInterface => NavigationUtilities.GetControllerOfIOSystem(m_IoSystem);

        public IConfigObject GetConfigObject() => m_IoSystem;

        public string GetName() => AttributeUtilities.GetName(m_IoSystem);

        public uint GetIoSystemNumber() => GetPositionNumber(m_IoSystem);

        public uint GetIoSystemPositionNumber() => GetPositionNumber(ControllerInterface);

        /// <summary>Whether the IO controller interface (or, where it has no such attribute, its CPU) runs isochronously ("PnIsochron").</summary>
        public bool IsIsochronEnabled()
        {
            IConfigObject controllerInterface = ControllerInterface;
            if (controllerInterface == null)
            {
                return false;
            }
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool isochron = controllerInterface.AttributeAccess.GetAnyAttribute("PnIsochron", accessCode, false);
            if (accessCode.IsOkay)
            {
                return isochron;
            }
            IConfigObject cpu = NavigationUtilities.GetCpuOfModule(controllerInterface);
            return cpu != null && cpu.AttributeAccess.GetAnyAttribute("PnIsochron", new AttributeAccessCode(), false);
        }

        /// <summary>The application cycle (ms) for the factor in "GetAppCycleTime.Cacf" (none: the IO system's).</summary>
        public float GetAppCycleTime(IMethodData methodData)
        {
            object cacf = methodData?.Arguments["GetAppCycleTime.Cacf"];
            float appCycle = (float)(GetSendClockMs() * (cacf == null ? GetCacf() : Convert.ToInt32(cacf)));
            if (methodData != null)
            {
                methodData.ReturnValue = appCycle;
            }
            return appCycle;
        }

        /// <summary>The application cycles (ms) the IO system can run: the send clock times 1 .. 14.</summary>
        public float[] GetPossAppCycle(IMethodData methodData)
        {
            double sendClock = GetSendClockMs();
            float[] appCycles = Enumerable.Range(1, (int)PnConstants.MaxAllowedCACF).Select(cacf => (float)(sendClock * cacf)).ToArray();
            if (methodData != null)
            {
                methodData.ReturnValue = appCycles;
            }
            return appCycles;
        }

        /// <summary>The factor of the application cycle in "ApplicationCycleTime" (ms); 0 where it is no such multiple of the send clock.</summary>
        public int GetCACF(IMethodData methodData)
        {
            object appCycleArgument = methodData?.Arguments["ApplicationCycleTime"];
            int cacf = 0;
            double sendClock = GetSendClockMs();
            if (appCycleArgument != null && sendClock > 0)
            {
                double appCycle = Convert.ToDouble(appCycleArgument);
                int factor = (int)Math.Round(appCycle / sendClock);
                if (factor >= 1 && factor <= PnConstants.MaxAllowedCACF && Math.Abs(factor * sendClock - appCycle) < c_CycleTolerance)
                {
                    cacf = factor;
                }
            }
            if (methodData != null)
            {
                methodData.ReturnValue = cacf;
            }
            return cacf;
        }

        public uint GetIsoMinDelayTime()
        {
            return (uint)Math.Max(0L, GetIsoTcaValid(null));
        }

        public uint GetIsoMaxDelayTime()
        {
            return (uint)Math.Round(GetSendClockMs() * GetCacf() * c_NsPerMs);
        }

        /// <summary>The earliest valid start (ns) of the isochronous OB, as the sync domain of the interface gives it; -1 without one.</summary>
        public long GetIsoTcaValid(IMethodData methodData)
        {
            IConfigObject controllerInterface = ControllerInterface;
            IConfigObject syncDomain = controllerInterface == null ? null : NavigationUtilities.GetSyncDomainOfInterface(controllerInterface);
            return syncDomain == null ? -1L : syncDomain.AttributeAccess.GetAnyAttribute(PnConstants.PnIsoTcaValid, new AttributeAccessCode(), -1L);
        }

        /// <summary>Answers whether the start "TcaStart" (ns) lies within the delay limits.</summary>
        public void SetIsoTcaStart(IMethodData methodData)
        {
            object tcaStartArgument = methodData?.Arguments["TcaStart"];
            if (tcaStartArgument == null)
            {
                return;
            }
            uint tcaStart = Convert.ToUInt32(tcaStartArgument);
            methodData.ReturnValue = tcaStart >= GetIsoMinDelayTime() && tcaStart <= GetIsoMaxDelayTime();
        }

        public IIsoIOSystem GetLeadingIoSystem(IList<IIsoIOSystem> isoIoSystems, out IIsoIOSystem outerLeadingIOSystem)
        {
            outerLeadingIOSystem = null;
            IConfigObject controllerInterface = ControllerInterface;
            if (controllerInterface == null)
            {
                return null;
            }

            ICoreObject outerIoSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(controllerInterface.CoreObject);
            if (outerIoSystem != null && outerIoSystem.GetConfigObject() != null)
            {
                outerLeadingIOSystem = FindByIoSystem(isoIoSystems, outerIoSystem) ?? new ProfinetIsoIOSystem(outerIoSystem.GetConfigObject());
            }

            ISendClockAlignmentPeriphery leader = SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(controllerInterface)?.AlignmentLeader;
            return leader == null ? null : FindByControllerInterface(isoIoSystems, leader.ObjectId);
        }

        public AlignmentStates GetAlignmentState(IList<IIsoIOSystem> isoIoSystems)
        {
            IConfigObject controllerInterface = ControllerInterface;
            ISendClockAlignmentPeriphery periphery = controllerInterface == null ? null : SendClockAlignmentPeripheryFactory.CreateSendClockAlignmentPeriphery(controllerInterface);
            if (periphery == null)
            {
                return AlignmentStates.AlignmentDisabled;
            }

            AlignmentStates state = periphery.AlignmentStates;
            IIsoIOSystem outerLeading;
            if (GetLeadingIoSystem(isoIoSystems, out outerLeading) != null)
            {
                state |= AlignmentStates.DeviceDevice;
            }
            if (outerLeading != null)
            {
                state |= AlignmentStates.OuterFollowing;
            }
            if (periphery.AlignmentFollowers.Any(follower => follower != null && FindByControllerInterface(isoIoSystems, follower.ObjectId) != null))
            {
                state |= AlignmentStates.DeviceController;
            }
            return state;
        }

        private static IIsoIOSystem FindByIoSystem(IList<IIsoIOSystem> isoIoSystems, ICoreObject ioSystem)
        {
            return isoIoSystems?.FirstOrDefault(isoIoSystem => Equals(isoIoSystem.GetConfigObject()?.CoreObject?.Id, ioSystem.Id));
        }

        private static IIsoIOSystem FindByControllerInterface(IList<IIsoIOSystem> isoIoSystems, ObjectId interfaceId)
        {
            return isoIoSystems?.FirstOrDefault(isoIoSystem => isoIoSystem.GetConfigObject() != null
                && Equals(NavigationUtilities.GetControllerOfIOSystem(isoIoSystem.GetConfigObject())?.CoreObject?.Id, interfaceId));
        }

        private double GetSendClockMs()
        {
            IConfigObject controllerInterface = ControllerInterface;
            long factor = controllerInterface == null ? 0L : controllerInterface.AttributeAccess.GetAnyAttribute("PnIoSendClockFactor", new AttributeAccessCode(), 0L);
            return factor * c_SendClockStepMs;
        }

        private int GetCacf()
        {
            return m_IoSystem.AttributeAccess.GetAnyAttribute("PnIsoCacf", new AttributeAccessCode(), 1);
        }

        private static uint GetPositionNumber(IConfigBase configObject)
        {
            if (configObject == null)
            {
                return uint.MaxValue;
            }
            AttributeAccessCode accessCode = new AttributeAccessCode();
            int positionNumber = configObject.AttributeAccess.GetAnyAttribute(PnConstants.PositionNumber, accessCode, -1);
            return accessCode.IsOkay && positionNumber >= 0 ? (uint)positionNumber : uint.MaxValue;
        }
    }
}
