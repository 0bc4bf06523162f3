using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Collections;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This is a cheap replacement for the feature classes. It is only used by the mini project to provide
    /// as few functionalities as possible but at least to a limited extend than fall back to the default.
    /// </summary>
    public interface IInternalFeatureSet : IFeatureSet
    {
        /// <summary>
        /// Gets the supported know-how protection level.
        /// </summary>
        /// <returns></returns>
        new Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection.EncryptionModes GetKnowHowProtectionLevel();

        /// <summary>
        /// Returns true if Security options (Link protection, KnowHowProtection) are available.
        /// Mind that Knowhow protected code always supports dynamic binding. The supported modes are again given by
        /// <see cref="IInternalFeatureSet.GetKnowHowProtectionLevel"/>
        /// </summary>
        /// <returns></returns>
        new bool IsSecuritySupported();

        /// <summary>
        /// Returns true if links can be protected.
        /// </summary>
        /// <returns></returns>
        new bool IsDynamicBindingSupported();

        /// <summary>
        /// Returns true if links can be protected with I&amp;M.
        /// </summary>
        /// <returns></returns>
        new bool IsLightWeightDynamicBindingSupported();

        /// <summary>
        /// True if links can be protected with a password.
        /// </summary>
        /// <returns></returns>
        new bool IsDynamicBindingWithPasswordSupported();

        /// <summary>
        /// True if links can be protected to an SDCard.
        /// </summary>
        /// <returns></returns>
        new bool IsBindingToSDCardSupported();

        /// <summary>
        /// Gets the current target language level.
        /// </summary>
        /// <returns></returns>
        new PlcLanguageLevel GetTargetLanguageLevel();
        
        /// <summary>
        /// Returns the current functionality level of the ExecutionSystem - only meaningful for DeviceFamily XFC
        /// </summary>
        /// <returns></returns>
        new Version GetESFunctionalityLevel(); 

        /// <summary>
        /// Returns the current language level of the ExecutionSystem - only meaningful for DeviceFamily XFC
        /// </summary>
        /// <returns></returns>
        new Version GetESLanguageLevel();
	
        /// <summary>
        /// Gets the supported compile unit languages.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns></returns>
        IEnumerable<ProgrammingLanguage> GetSupportedCompileUnitLanguages(ICodeBlock block);

        /// <summary>
        /// Determines whether [is IECPL functionality different] [the specified block].
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>
        ///   <c>true</c> if [is IECPL functionality different] [the specified block]; otherwise, <c>false</c>.
        /// </returns>
        bool IsIecplFunctionalityDifferent(ICoreObject block);

        /// <summary>
        /// Determines whether [is MDD cyclic time in ms].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is MDD cyclic time in ms]; otherwise, <c>false</c>.
        /// </returns>
        bool IsMddCyclicTimeInMs();

        /// <summary>
        /// Specifies the rid allocation scheme for array parameters, that are passed by this.
        /// </summary>
        /// <returns>True if new "simplified" scheme supported, false if old one.</returns>
        bool SimplifiedArrayRIdAllocation();

        /// <summary>
        /// Determines whether [is bumpless download supported].
        /// </summary>
        /// <param name="iecplObject">The iecpl object.</param>
        /// <param name="checkSymbolicAccess">Indicates if the symbolic access should be checked instead of button "Version Trigger"</param>
        /// <returns>
        ///   <c>true</c> if [is bumpless download supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsBumplessDownloadSupported(IIECPLObject iecplObject, bool checkSymbolicAccess);

        /// <summary>
        /// Determines whether [is hmi writable supported].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is hmi writable supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsHmiWritableSupported();

        /// <summary>
        /// Determines whether [is a special language feature supported].
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns>
        ///   <c>true</c> if [is a special language feature supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsLanguageFeatureSupported(LanguageFeature feature);

        /// <summary>
        /// Determines whether [is array DB supported].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is array DB supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsArrayDBSupported();

        /// <summary>
        /// Determines whether [is internal types available].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is internal types available]; otherwise, <c>false</c>.
        /// </returns>
        bool InternalTypesAvailable(IIECPLObject iecplObject);

        /// <summary>
        /// Determines whether [is non-persistent reference supported].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is non-persistent reference supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsNonPersistentReferenceSupported();

        /// <summary>
        /// Determines whether [is non-persistent FB/FC/MFB/Type reference supported].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is non-persistent FB/FC/MFB/Type reference supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsNonPersistentFbtReferenceSupported();

        /// <summary>
        /// Determines whether [is persistent reference supported].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is persistent reference supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsPersistentReferenceSupported();

        /// <summary>
        /// Determines whether [is low latency supported].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is low latency supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsLowLatencySupported();

        /// <summary>
        /// Determines whether [is simulation supported].
        /// </summary>
        /// <returns>
        ///    <c>true</c> if [is simulation supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsSimulationSupported();

        /// <summary>
        /// Determines whether [is simulation enabled].
        /// </summary>
        /// <returns>
        ///    <c>true</c> if [is simulation enabled]; otherwise, <c>false</c>.
        /// </returns>
        bool IsSimulationEnabled();

        /// <summary>
        /// Determines whether [is VPLC binary supported].
        /// </summary>
        /// <returns>
        ///    <c>true</c> if [is VPLC binary supported]; otherwise, <c>false</c>.
        /// </returns>
        bool IsVPlcBinarySupported();

        /// <summary>
        /// Returns the oopLevel as supported by the FB interface.
        /// </summary>
        /// <returns>returns the oop level.</returns>
        OOPFeatureLevel OOPLevel();

        /// <summary>
        /// Determines whether hardware OBs use the standard rid.
        /// </summary>
        /// <returns></returns>
        bool HardwareOBsUseStandardRid();

        /// <summary>
        /// Server configurator binding multiple IDs
        /// </summary>
        /// <returns></returns>
        bool IsBindingWithMultipleSerialNumbersSupported();

        /// <summary>
        /// Was the loaded technology data 'Binding'?
        /// </summary>
        /// <returns></returns>
        bool IsBindingSupported();

        /// <summary>
        /// Mars programmed with 4.1
        /// </summary>
        /// <returns></returns>
        bool IsMarsPlc();
    }
}
