using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// Ok and Error report the checksum result. NotAvailable means that no checksum could be
    /// checked.
    /// </summary>
    public enum FailsafeCRC7State
    {
        Ok,
        Error,
        NotAvailable,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NO_VALUE = 3,
        NoMatchButConsistentCrcCurrentModule = 4,
        NotCalculated = 5,
        // The classic module's checksum matches: no problem, as its consistency check takes any state other than zero for one.
        VALUES_EQUAL = Ok,
        VALUES_NOT_EQUAL = 7,
        ValidCRCAndName = 8,
        Wrong = 9,
    }

    /// <summary>
    ///     ModuledataInfo stores configurations, which are related to a whole module of a failsafe periphery input/output
    ///     extension or fail-safe peripheral input/output
    /// </summary>
    public interface IFailsafeModuledataInfo
    {
        /// <summary>
        ///     storage vartiable for VbgInfo
        /// </summary>
        /// <summary>The module info's own object (both implementers in 073 give it; null before it is created).</summary>
        ICoreObject CoreObject { get; }

        int VbgInfo { get; }

        /// <summary>
        ///     storage vartiable for ModuleTypeId
        /// </summary>
        int ObjType { get; }

        /// <summary>
        ///     storage vartiable for LogicalAdress
        /// </summary>
        int LogicalAdress { get; }

        /// <summary>
        ///     storage variable for the Instance data block number
        ///     this value is only valid if parameter 'StructureType' has the value 'Instance data block'
        /// </summary>
        int IDBNr { get; }

        /// <summary>
        ///     storage variable for the DB number of the CDI table location
        ///     stored is either the computed block number as numeric, or, if the Parameter 'ChannelDataType' is set to 'specific
        ///     DB', the global block number
        ///     corresponds to the value of parameter 'ChannelDataBlock'
        /// </summary>
        int ChanneldriverDatablockNumber { get; set; }

        /// <summary>
        ///     storage variable for the DB offset of the CDI table location
        ///     corresponds to the value of parameter 'ChannelDataOffset'
        /// </summary>
        int ChanneldriverDatablockOffset { get; set; }

        /// <summary>
        ///     storage variable for begin of the PV area of the module in the cummulated PV buffer.
        ///     corresponds to the value of parameter 'PVBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetPVBoolIn { get; set; }

        /// <summary>
        ///     storage variable for begin of the PV area of the module in the cummulated PV buffer.
        ///     corresponds to the value of parameter 'PVBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetPVDIntIn { get; set; }

        /// <summary>
        ///     storage variable for begin of the PV area of the module in the cummulated PV buffer.
        ///     corresponds to the value of parameter 'PVBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetPVIntIn { get; set; }

        /// <summary>
        ///     storage variable for begin of the PV area of the module in the cummulated PV buffer.
        ///     corresponds to the value of parameter 'PVBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetPVBoolOut { get; set; }

        /// <summary>
        ///     storage variable for begin of the PV area of the module in the cummulated PV buffer.
        ///     corresponds to the value of parameter 'PVBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetPVDIntOut { get; set; }

        /// <summary>
        ///     storage variable for begin of the PV area of the module in the cummulated PV buffer.
        ///     corresponds to the value of parameter 'PVBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetPVIntOut { get; set; }

        /// <summary>
        ///     storage variable for begin of the QBAD area of the module in the cummulated QBAD buffer.
        ///     corresponds to the value of parameter 'QBADBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetQBADBoolIn { get; set; }

        /// <summary>
        ///     storage variable for begin of the QBAD area of the module in the cummulated QBAD buffer.
        ///     corresponds to the value of parameter 'QBADBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetQBADDIntIn { get; set; }

        /// <summary>
        ///     storage variable for begin of the QBAD area of the module in the cummulated QBAD buffer.
        ///     corresponds to the value of parameter 'QBADBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetQBADIntIn { get; set; }

        /// <summary>
        ///     storage variable for begin of the QBAD area of the module in the cummulated QBAD buffer.
        ///     corresponds to the value of parameter 'QBADBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetQBADBoolOut { get; set; }

        /// <summary>
        ///     storage variable for begin of the QBAD area of the module in the cummulated QBAD buffer.
        ///     corresponds to the value of parameter 'QBADBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetQBADDIntOut { get; set; }

        /// <summary>
        ///     storage variable for begin of the QBAD area of the module in the cummulated QBAD buffer.
        ///     corresponds to the value of parameter 'QBADBuffer'
        /// </summary>
        int ChanneldriverDatablockOffsetQBADIntOut { get; set; }

        /// <summary>
        ///     storage variable for valid channel bits during the input phase of accessing failsafe module (input and input/output
        ///     modules)
        /// </summary>
        int ChannelMaskIn { get; }

        /// <summary>
        ///     storage variable for valid channel bits during the output phase of accessing failsafe module (input and
        ///     input/output modules)
        /// </summary>
        int ChannelMaskOut { get; }

        /// <summary>
        ///     access number of boolean input channels
        /// </summary>
        int AnzChannelBoolIn { get; }

        /// <summary>
        ///     access number of boolean output channels
        /// </summary>
        int AnzChannelBoolOut { get; }

        /// <summary>
        ///     access number for input bytes within the PV- or pro fisafe part
        /// </summary>
        int AnzBoolByteIn { get; }

        /// <summary>
        ///     access number for input bytes within the PV part if F-intended block is 1oo1 (single channel failsafe element, does
        ///     not support redundancy)
        /// </summary>
        int CountBoolByteIn1v1 { get; }

        /// <summary>
        ///     access number for output bytes within the PV- or pro fisafe part
        /// </summary>
        int AnzBoolByteOut { get; }

        /// <summary>
        ///     access number for input bytes within PROFISAFE if fail safe element is FN
        ///     the value is equal to AnzBoolByteIn for PROFISAFE, for PV and FN to 0
        /// </summary>
        int AnzByteInWithProfisafe { get; }

        /// <summary>
        ///     access number for output bytes within PROFISAFE if fail safe element is FN
        ///     the value is equal to AnzBoolByteOut for PROFISAFE, for PV and FN to 0
        /// </summary>
        int AnzByteOutWithProfisafe { get; }

        /// <summary>
        ///     number of bytes which physically store channel information  in the input part of the failsafe peripheral access
        ///     structure
        ///     for PROFISAFE elements this will be AnzBoolByteIn + 1.
        ///     for PV and FN it is 0.
        /// </summary>
        int AnzByteInWithoutFailsafe { get; }

        /// <summary>
        ///     number of bytes which physically store channel information  in the output part of the failsafe peripheral access
        ///     structure
        ///     for PROFISAFE elements this will be AnzBoolByteOut + 1.
        ///     for PV and FN it is 0.
        /// </summary>
        int AnzByteOutWithoutFailsafe { get; }

        /// <summary>
        ///     access number of integer input channels
        /// </summary>
        int AnzChannelIntIn { get; }

        /// <summary>
        ///     access number of integer output channels
        /// </summary>
        int AnzChannelIntOut { get; }

        /// <summary>
        ///     access number of double integer input channels
        /// </summary>
        int AnzChannelDIntIn { get; }

        /// <summary>
        ///     access number of double integer output channels
        /// </summary>
        int AnzChannelDIntOut { get; }

        /// <summary>
        ///     access number of real input channels
        /// </summary>
        int AnzChannelRealIn { get; }

        /// <summary>
        ///     access number of real output channels
        /// </summary>
        int AnzChannelRealOut { get; }

        /// <summary>
        ///     storage variable for failsafe module signature
        /// </summary>
        int ModuleSignature { get; }

        /// <summary>
        ///     storage variable for failsafe passivation mask
        /// </summary>
        int ChannelPassivation { get; }

        /// <summary>
        ///     IFailsafeModuleInfo information extracted from Hwcn knowledge
        /// </summary>
        IFModuleInfo FailsafeModuleInfo { get; }

        /// <summary>
        ///     Failsafe module FOM.
        /// </summary>
        IFModule FailsafeModule { get; }

        /// <summary>
        ///     returns the watchdog time on module level
        /// </summary>
        int FailsafeMonitoringTime { get; }
        
        /// <summary>
        /// Returns true when module has been configured with parameter version V2 or higher. 
        /// </summary>
        bool FParVersion2 { get; }

        /// <summary>
        ///     looks, if a bit is set in the module parameter 'ChannelMaskIn'
        /// </summary>
        /// <param name="channelNr">channel number</param>
        /// <returns>flag if the bit is set or not</returns>
        bool IsBitSetInChannelMaskIn(int channelNr);

        /// <summary>
        ///     looks, if a bit is set in the module parameter 'ChannelMaskOut'
        /// </summary>
        /// <param name="channelNr">channel number</param>
        /// <returns>flag if the bit is set or not</returns>
        bool IsBitSetInChannelMaskOut(int channelNr);

        /// <summary>
        ///     this function is used to create related ModuleDataInfos<br/>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="parent"></param>
        void Create(ICoreContext context, ICoreObject parent);

        /// <summary>
        ///     the function will read author specific knowlegde from the related failsave hardware config unit (HwCn)
        ///     by the supplied context and fills the objects ModuleDataInfo fields.
        /// </summary>
        /// <param name="syntaxChecker">Syntax checker</param>
        /// <param name="parentItem">The parent block member of the element</param>
        /// <returns></returns>
        bool Read(ISyntaxCheck syntaxChecker, IMember parentItem);

        /// <summary>
        ///     GetStartAddress returns the start address of the first Byte of a channel of a peripheral fail safe module
        ///     dependent on the range (in or out)
        /// </summary>
        /// <param name="range">in or out</param>
        /// <returns>start address of the module</returns>
        IFailsafeAddress GetStartAddress(OperandRange range);

        /// <summary>
        ///     gets the End address of a channel
        /// </summary>
        /// <param name="isInput">
        ///     true: get start address from the list of in addresses;
        ///     false: get address from the list of out addresses
        /// </param>
        /// <returns>address of first byte of the fail-safe groups input</returns>
        IFailsafeAddress GetEndAddress(bool isInput);

        /// <summary>
        ///     calculates the preliminary size of a coded channel driver info structure<br/>
        ///     does differenciate PROFISAFE from non-PROFISAFE modules<br/>
        ///     does neither caclulate the alignment of the structures nor the addition of the CRC7 byte
        /// </summary>
        /// <returns>absolute size in bytes for the channel driver info structure</returns>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        int CalcCodedDrvValSize();

        /// <summary>
        /// try to provide a channel driver which is responsible for the given byte and bit address for the input (I) or output (O) of a certain module.
        /// </summary>
        /// <param name="byteAddress"></param>
        /// <param name="bitAddress"></param>
        /// <param name="range"></param>
        /// <param name="channelDriverInfo"></param>
        /// <returns></returns>
        bool TryGetChannelDriverInfoByAddress(int byteAddress, int bitAddress, OperandRange range, out IIoChannelDriverInfo channelDriverInfo);

        /// <summary>
        ///     Check the CRC of the Module data info
        /// </summary>
        /// <returns>FailsafeCRC7State</returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Ok")]
        FailsafeCRC7State CheckCRC7();

        /// <summary>
        ///     Checks, if the buffer structure is aligned to the selected channels
        /// </summary>
        /// <returns></returns>
        bool CheckForValidChannelStructure();

        /// <summary>
        ///     This function computes the CRC7 value for a Modul DataInfo of the F-Input/output module
        ///     (F-I(E)/O(E) Module) CRC7 is defined as in F-Spec "Failsafe Software Signature Concept"
        /// </summary>
        /// <param name="success">True when the CRC was computed and false when an error occured!</param>
        /// <returns>Compiler coded checksum value, 0 if not possible</returns>
        uint ComputeCRC7(out bool success);

        /// <summary>
        ///     add a F-Signature to the failsafe module from 'ShortLtfIni' section
        /// </summary>
        /// <param name="name">'Long'-string to identify the type of F-Signature</param>
        /// <returns>succeeded, failed</returns>
        bool AddFSignature(string name);

        /// <summary>
        ///     Checks where the given address is written by a channel driver
        /// </summary>
        /// <param name="address">Address compare</param>
        /// <param name="isInput">true: check input</param>
        /// <param name="channelType">founded channel driver (BlockDif == MOD_CHAN_DIF etc.)</param>
        /// <param name="channelStartAddress">first byte where the Channel driver writes to</param>
        /// <returns>false on error</returns>
        bool GetChannelAtAddr(IFailsafeAddress address, bool isInput, out FailsafeDriverChannelType channelType, out IFailsafeAddress channelStartAddress);

        /// <summary>
        /// Offset which has to be added to the logical module channel nr to get the physical index within a module (index in the array iolist within the module XML file).
        /// </summary>
        /// <param name="channelDriverInfo">Channel driver Info</param>
        /// <returns>Offset</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Is only used in this assembly based on proven channel driver infos")]
        uint GetChannelNumberOffsetForMixModule(IIoChannelDriverInfo channelDriverInfo);
    }
}
