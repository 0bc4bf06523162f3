using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Types;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FCpus;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling
{
    /// <summary>
    /// Links a failsafe module to its address range, so that membership can be tested without
    /// looking up the CPU again.
    /// </summary>
    public interface IPeripherAddressInfo
    {
        IFModule FModule { get; }

        [SuppressMessage("Microsoft.Naming", "CA1720:Identifier contains type name", MessageId = "int")]
        [SuppressMessage("Microsoft.Naming", "CA1720:Identifier contains type name", MessageId = "bool")]
        bool IsInAddressRange(IFailsafeAddress address);
    }

    /// <summary>
    /// Provides periphery address infos per CPU or per controller object. Fetching them once lets
    /// repeated lookups use the overload that takes a list.
    /// </summary>
    public interface IPlcsPeripheryAddressInfos
    {
        IEnumerable<IPeripherAddressInfo> GetPeripheryAddressInfoFor(IFCpu cpu);

        IEnumerable<IPeripherAddressInfo> GetPeripheryAddressInfoFor(ICoreObject controllerTarget);
    }

    /// <summary>
    /// System Knowhow for failsafe address handling, channel drivers, readback, etc.
    /// </summary>
    public interface IAddressModuleKnowHow
    {
        /// <summary>
        /// Retrieves all modules configured in the COREOBJECT referenced by 'controllerTarget' covering the address range.
        /// </summary>
        /// <remarks>
        /// As of V2020.2 the LogicalAddress property of IFailsafeModuledataInfo is no longer populated and therefore cannot be used.
        /// Please use FindFModuleByPeripherieAddress for retrieving module related information.
        /// </remarks>
        [Obsolete("This method will be removed soon and is only used by Debug/Online service. IFailsafeModuledataInfo will be replaced by IFOnlineModule!")]
        IFailsafeModuledataInfo FindBgInfoByPeripherieAddr(ICoreObject controllerTarget, IIdent ident);

        /// <summary>
        /// Retrieves all modules configured in the COREOBJECT referenced by 'controllerTarget' covering the address range.
        /// </summary>
        /// <remarks>
        /// As of V2020.2 the LogicalAddress property of IFailsafeModuledataInfo is no longer populated and therefore cannot be used.
        /// Please use FindFModuleByPeripherieAddress for retrieving module related information.
        /// </remarks>
        IFailsafeModuledataInfo FindBgInfoByPeripherieAddr(IFCpu controllerTarget, IIdentWrapper ident);

        /// <summary>
        /// This method provides an object related to the module of an SRCBLKS element control tag (case input and output)
        /// or an address field/ register tag(case device statement).
        /// </summary>
        /// <param name="tag">The safety element control tag or address field / register tag for device statement respectively.</param>
        /// <param name="fCpu">The CPU related to the given tag.</param>
        /// <param name="fModule">The module related to the given tag.</param>
        /// <returns>True if a module FOM object was successfully read. False when nothing could be determined based on the tag object.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Allows access to different informations")]
        bool TryGetFModule(ICoreObject tag, IFCpu fCpu, out IFModule fModule);

        /// <summary>
        /// Retrieves the IFModule of a periphery for a given address and returns it.
        /// </summary>
        /// <remarks>
        /// IFCpu object can be retrieved by using Siemens.Welrator.Safety.Interface.FOM.FCpus.FCpu.GetFromUnknownTarget(sel) where 'sel' is a selectable target in a solution explorer tree.<br/>
        /// Please use FindFModuleByPeripherieAddress(<see cref="IFCpu"/> fCpu, <see cref="IIdentWrapper"/> ident) method whenever possible. It is always faster.<br/>
        /// </remarks>
        /// <param name="fCpu">Failsafe CPU object</param>
        /// <param name="address">Welrator address</param>
        /// <returns>IFModule or null if no module is found for the given address\\returns>
        IFModule FindFModuleByPeripherieAddress(IFCpu fCpu, IFailsafeAddress address);

        /// <summary>
        /// Retrieves the IFModule of a periphery for a given address and returns it.
        /// </summary>
        /// <param name="controllerTarget">The FCpu object related to the failsafe controller to be processed</param>
        /// <param name="address">Welrator address</param>
        /// <returns>IFModule or null if no module is found for the given address</returns>
        IFModule FindFModuleByPeripherieAddress(ICoreObject controllerTarget, IFailsafeAddress address);

        /// <summary>
        /// Looks an address up in periphery infos that were fetched beforehand. Returns null when
        /// no module covers the address.
        /// </summary>
        IFModule FindFModuleByPeripherieAddress(IFailsafeAddress address, IEnumerable<IPeripherAddressInfo> peripheryAddressInfos);


        /// <summary>
        /// Retrieves the IFModule of a periphery for a given address and returns it.
        /// </summary>
        /// <param name="fCpu">Failsafe CPU object</param>
        /// <param name="ident">Welrator address</param>
        /// <returns>IFModule or null if no module is found for the given address\\returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Online services always call with IDENT")]
        [Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
        IFModule FindFModuleByPeripherieAddress(IFCpu fCpu, IIdent ident);

        /// <summary>
        /// CheckFPeripherieAccessChannelCompliance checks, if as input/output tag given WelratorAddressRange matched
        /// to a module channel configured in the Hwcn.<br/><br/>
        /// If a matching module in the Hwcn is found it will be set as out-parameter.<br/>
        /// If there is a mismatch between input/output tag and module sizes, it will be stored into an out-array of
        /// CompilationFeedbackDescription and returned.
        /// </summary>
        /// <param name="periphParam">Peripheral parameter tags (control tags sections Input to Output).</param>
        /// <param name="fModule">FModule object</param>
        /// <param name="fCpu">FCpu object</param>
        /// <param name="feedbackDescriptions">out - Feedback ids if the given tag does not match the ModlueSize</param>
        /// <returns>Valid or not</returns>
        [Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
        bool CheckFPeripherieAccessChannelCompliance(IIdent periphParam, IFModule fModule, IFCpu fCpu, out IFeedbackDescription[] feedbackDescriptions);

        /// <summary>
        /// CheckFPeripherieAccessChannelCompliance checks, if as input/output tag given WelratorAddressRange matched
        /// to a module channel configured in the Hwcn.<br/><br/>
        /// If a matching module in the Hwcn is found it will be set as out-parameter.<br/>
        /// If there is a mismatch between input/output tag and module sizes, it will be stored into an out-array of
        /// CompilationFeedbackDescription and returned.
        /// </summary>
        /// <param name="periphParam">Peripheral parameter data of runtime based ACWp parameter (control tags sections Input to Output).</param>
        /// <param name="fModule">FModule object</param>
        /// <param name="fCpu">FCpu object</param>
        /// <param name="feedbackDescriptions">out - Feedback ids if the given tag does not match the ModlueSize</param>
        /// <returns>Valid or not</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Online services always call with IDENT")]
        bool CheckFPeripherieAccessChannelCompliance(ISimpleAccessWrapper periphParam, IFModule fModule, IFCpu fCpu, out IFeedbackDescription[] feedbackDescriptions);

        /// <summary>
        /// Calculates the START Address of peripheral source code tags using their address ident.
        /// </summary>
        /// <param name="param">Input/output control tags</param>
        /// <returns>The start address of the peripheral parameter</returns>
        [Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
        IFailsafeAddress GetStartAdr(IIdent param);

        /// <summary>
        /// Tries to parse ident for address and calculate its START address.
        /// </summary>
        /// <param name="param">Accessor for welratoraddress</param>
        /// <returns>Start address of the peripheral parameter or null if ident cannot be parsed.</returns>
        IFailsafeAddress GetStartAdr(IIdentWrapper param);

        /// <summary>
        /// Calculates the END Address of peripheral source code tags using their address ident.
        /// </summary>
        /// <param name="param">Input/output control tags</param>
        /// <param name="startAddress">Dis START Address</param>
        /// <returns>The END address of the peripheral parameter</returns>
        [SuppressMessage("Microsoft.Usage", "CA2201:Do not raise reserved exception types", MessageId = "System.Exception", Justification = "Instances must be raised and are catched at safety service")]
        [SuppressMessage("Microsoft.Design", "CA1061:Do not hide base class methods", Justification = "See comment")]
        [Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
        IFailsafeAddress GetEndAdr(IIdent param, out IFailsafeAddress startAddress);

        /// <summary>
        /// Calculates the START Address of peripheral source code tags using its IBLTag object.
        /// Only supported for simple access parameter.
        /// </summary>
        /// <param name="blTag">IBLTag which contains simple access parameter</param>
        /// <returns>The START address of the peripheral parameter</returns>
        IFailsafeAddress GetStartAdr(IBLTag blTag);

        /// <summary>
        /// Calculates the start and end address of peripherive input/output parameters using their address ident.
        /// </summary>
        /// <param name="param">Input/output control tags</param>
        /// <returns>The IFailsafeAddressRange of the peripheral parameter</returns>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Online services always call with IDENT")]
        [SuppressMessage("Microsoft.Usage", "CA2201:Do not raise reserved exception types", MessageId = "System.Exception")]
        [Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
        IFailsafeAddressRange GetAddressRange(IIdent param);

        /// <summary>
        /// Calculates IFailsafeAddressRange for the parameter.
        /// </summary>
        /// <param name="param">Accessor for input/output welrator address.</param>
        /// <returns>IFailsafeAddressRange of the peripheral parameter or null if ident cannot be parsed.</returns>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        IFailsafeAddressRange GetAddressRange(IIdentWrapper param);

        /// <summary>
        /// Builds a range from explicit start and end addresses.
        /// </summary>
        IFailsafeAddressRange GetAddressRange(IFailsafeAddress startAddress, IFailsafeAddress endAddress);

        /// <summary>
        /// Builds a range from a byte address.
        /// </summary>
        IFailsafeAddressRange GetAddressRange(uint byteAddress);

        /// <summary>
        /// Retrieves all modules configured in the COREOBJECT referenced by 'controllerTarget'.
        /// </summary>
        /// <remarks>
        /// As of V2020.2 the LogicalAddress property of IFailsafeModuledataInfo is no longer populated and therefore cannot be used.<br/>
        /// Please use FindFModuleByPeripherieAddress for retrieving module related information.<br/>
        /// Alternatively FModule objects on a controller may be obtained by using the new generic FomObjectProvider<br/>
        /// FomObjectProvider.GetFom<IFCpu>(controllerTarget).FModules<br/><br/>
        /// </remarks>
        [Obsolete("This method will be removed soon because FOM FCpu object contains property FModules!")]
        IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(ICoreObject controllerTarget);

        /// <summary>
        /// Retrieves all modules configured in the COREOBJECT referenced by 'controllerTarget'.
        /// </summary>
        /// <remarks>
        /// As of V2020.2 the LogicalAddress property of IFailsafeModuledataInfo is no longer populated and therefore cannot be used.<br/>
        /// Please use FindFModuleByPeripherieAddress for retrieving module related information.<br/>
        /// Alternatively FModule objects on a controller may be obtained by using the new generic FomObjectProvider<br/>
        /// FomObjectProvider.GetFom<IFCpu>(controllerTarget).FModules<br/><br/>
        /// </remarks>
        [Obsolete("This method will be removed soon because FOM FCpu object contains property FModules!")]
        IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(IFCpu controllerTarget);

        /// <summary>
        /// Creates an empty module data info for the CPU. Read fills it afterwards.
        /// </summary>
        IFailsafeModuledataInfo CreateFailsafeModuledataInfo(IFCpu coreObject);

        /// <summary>
        /// Finds all tags whose addresses fall within the given range of the module.
        /// </summary>
        IEnumerable<ITag> FindAllTagsOnModuleRange(IFModule fModule, SimaticAddressRange forRange);

        /// <summary>
        /// Tells whether the channel at this address is activated in the module info.
        /// </summary>
        bool IsActivatedChannel(IFailsafeAddress address, IFailsafeModuledataInfo moduleInfo);

    }
}
