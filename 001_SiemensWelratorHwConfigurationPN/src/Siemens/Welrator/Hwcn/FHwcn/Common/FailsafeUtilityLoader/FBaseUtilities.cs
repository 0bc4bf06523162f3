/*
 * Answers what a device item is for the failsafe parts, which reach it through FUtilizer.Base.
 * VerifyProperty applies the caller's predicate to the item. IsCpuInSafetyMode reads the
 * "Failsafe_SafetyMode" attribute of the CPU's configuration object with 0 as the fallback, and
 * counts only the value 1 as safety mode; a null CPU gives false. The safety-mode filter in
 * FFilterUtilities creates an instance of this class to ask that question for each CPU it meets.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;

namespace Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader
{
    /// <summary>What a device item is, for the failsafe parts: the members the F-address assignment's state asks; the others are not written.</summary>
    internal sealed class FBaseUtilities : IFBaseUtilities
    {
        /// <summary>
        /// Returns the predicate's result on the item unchanged. For example, VerifyProperty(d
        /// =&gt; d != null, item) is true for any non-null item, and an exception thrown by the
        /// predicate reaches the caller.
        /// </summary>
        public bool VerifyProperty<T>(Func<T, bool> property, T deviceItem) => property(deviceItem);

        /// <summary>Whether the CPU's failsafe functionality is active (its "Failsafe_SafetyMode" is 1).</summary>
        public bool IsCpuInSafetyMode(IConfigObject cpu) => cpu != null && cpu.AttributeAccess.GetAnyAttribute("Failsafe_SafetyMode", new AttributeAccessCode(), 0L) == 1L;

        public bool IsCpu(IConfigBase deviceItem) => throw NotWritten();

        public bool IsModule(ICoreObject deviceItem) => throw NotWritten();

        public bool IsAtParkingPlace(ICoreObject deviceItem) => throw NotWritten();

        public bool IsPlusDevice(IConfigBase cpu) => throw NotWritten();

        public bool IsIdbCapable(IConfigBase deviceItem) => throw NotWritten();

        public bool IsFailsafeCapable(IConfigBase deviceItem, bool checkSubModules) => throw NotWritten();

        public bool ModuleCanBeUsedViaProfibus(IConfigBase module) => throw NotWritten();

        public IConfigObject ToConfigBase(ICoreObject coreObject) => throw NotWritten();

        public bool IsRedundandHeadmodule(ICoreObject headModule) => throw NotWritten();

        public bool IsConntectedToNetworkEnvironmentType(IConfigBase deviceItem, NetworkEnvironment networkEnvironment) => throw NotWritten();

        public IConfigObject GetLeafModule(IConfigBase module) => throw NotWritten();

        public bool IsNotAssignedSharedDevice(IConfigBase module) => throw NotWritten();

        public bool IsPisdConfiguration(ICoreObject headModule) => throw NotWritten();

        public bool IsCentral(IConfigObject module) => throw NotWritten();

        private static NotSupportedException NotWritten() => new NotSupportedException("this failsafe base utility is not written");
    }
}
