/*
 * Writes a binary LDB file for a communication module. InitializeMembers looks up the module's
 * master system, node and subnet, and its head modules when a master system exists, then opens the
 * file named by the module's PcLdbFilePath attribute. GenerateLdb writes the identification,
 * system, bus parameter, LSAP, bus profile, DP SDB, FMS and close sections in that order, then
 * closes the file. For each head module, GetNormSlaveBlocks requests the slave's parameter and
 * configuration data through generic method calls, splits the configuration data into module
 * sub-blocks and assembles one norm slave block. The summed length of those blocks is kept in a
 * field and must be computed before the DP SDB header is written, while file-opening problems are
 * shown through a feedback helper and returned as false.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Security;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;

    /// <summary>
    /// Defines the <see cref="LdbManager" />
    /// </summary>
    public class LdbManager : IDisposable
    {
        /// <summary>
        /// Defines the m_FeedBackHelper
        /// </summary>
        private FeedBackHelper m_FeedBackHelper;

        /// <summary>
        /// Defines the m_HeadModules
        /// </summary>
        private IConfigObjectCollection m_HeadModules;

        /// <summary>
        /// Defines the m_Node
        /// </summary>
        private IConfigBase m_Node;

        /// <summary>
        /// Defines the m_CpModule
        /// </summary>
        private IConfigBase m_CpModule;

        /// <summary>
        /// Defines the m_FileStream
        /// </summary>
        private FileStream m_FileStream;

        /// <summary>
        /// Defines the m_BinaryStream
        /// </summary>
        private BinaryWriter m_BinaryStream;

        /// <summary>
        /// Defines the m_MasterSystem
        /// </summary>
        private IConfigBase m_MasterSystem;

        /// <summary>
        /// Defines the m_Subnet
        /// </summary>
        private IConfigBase m_Subnet;

        /// <summary>
        /// Defines the m_DpSdbblockLength
        /// </summary>
        private int m_DpSdbblockLength = 0;

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only managed resources are released here, so a call with disposing set to false does
            // nothing.
            if (disposing)
            {
                if (this.m_FileStream != null)
                {
                    this.m_FileStream.Close();
                }

                if (this.m_BinaryStream != null)
                {
                    this.m_BinaryStream.Close();
                }

                // The references are cleared so a disposed instance no longer holds the
                // configuration objects or the streams.
                this.m_BinaryStream = null;

                this.m_Subnet = null;

                this.m_FeedBackHelper = null;

                this.m_FileStream = null;
                this.m_Node = null;
                this.m_MasterSystem = null;
                this.m_HeadModules = null;
                this.m_CpModule = null;
            }
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The InitializeMembers
        /// </summary>
        /// <param name="cpModule">The cpModule<see cref="IConfigBase"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool InitializeMembers(IConfigBase cpModule)
        {
            try
            {
                // A null module fails at once, before any field is changed.
                if (cpModule == null)
                {
                    return false;
                }

                this.m_CpModule = cpModule;

                this.m_MasterSystem = NavigationUtilities.GetMasterSystem(this.m_CpModule);

                // Without a subnet no LDB can be built, so false is returned and the file is never
                // opened.
                this.m_Node = NavigationUtilities.GetNode(this.m_CpModule, 1);

                this.m_Subnet = NavigationUtilities.GetSubnet(this.m_Node);
                if (this.m_Subnet == null)
                {
                    return false;
                }

                // Head modules are read only when a master system exists; otherwise m_HeadModules
                // stays null, and GenerateLdb tests m_MasterSystem before using the count.
                if (this.m_MasterSystem != null)
                {
                    this.m_HeadModules = NavigationUtilities.GetHeadModules(this.m_CpModule);
                }

                // The feedback helper must exist before InitializeFileStream runs, because that
                // method reports its errors through it.
                this.m_FeedBackHelper = new FeedBackHelper(
                    this.m_CpModule.HwcnBasicsFacade.FeedbackService.DefaultContext, "XdbFeedbackServiceId");

                // The result reflects whether the file could be opened; on true the writer is
                // ready for GenerateLdb.
                return this.InitializeFileStream();
            }
            catch (IOException)
            {
                // An I/O failure while the file is being opened is reported as false rather than
                // thrown.
                return false;
            }
        }

        /// <summary>
        /// The GenerateLdb
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool GenerateLdb()
        {
            // Requires a prior successful InitializeMembers, since every section is written
            // straight to m_BinaryStream in file order.
            try
            {
                DPLdb dpLdb = new DPLdb();

                DpMaster dpMaster = new DpMaster();

                DpSdbBlock dpSdbBlock = new DpSdbBlock();

                this.m_BinaryStream.Write(dpLdb.GetDBIdentificationHeader());

                this.m_BinaryStream.Write(dpMaster.GetSystenSDBHeader());

                // Without a master system the bus parameter header is built for zero slaves;
                // otherwise it is built for the number of head modules.
                if (this.m_MasterSystem == null)
                {
                    this.m_BinaryStream.Write(dpMaster.GetBusParameterHeader(0));
                }
                else
                {
                    this.m_BinaryStream.Write(dpMaster.GetBusParameterHeader(this.m_HeadModules.Count));
                }

                this.m_BinaryStream.Write(dpMaster.GetBusParameterData(this.m_CpModule, this.m_Node.ConfigObject, this.m_Subnet));

                this.m_BinaryStream.Write(dpMaster.GetLSAPListParameter());

                this.m_BinaryStream.Write(dpMaster.GetBusProfileBlock(this.m_Subnet, this.m_Node.ConfigObject, this.m_MasterSystem.ConfigObject));

                // The slave blocks are built before the DP SDB header because building them adds
                // each block's length to m_DpSdbblockLength, which the header carries. Example: on
                // a new instance, two slaves with blocks of 60 and 80 bytes give a header length
                // of 140.
                if (this.m_MasterSystem != null && this.m_HeadModules.Count > 0)
                {
                    IList<SlaveList> slaveList = this.GetNormSlaveBlocks();
                    this.m_BinaryStream.Write(dpSdbBlock.GetDpSDBHeader(this.m_DpSdbblockLength));
                    // The parameter block follows the header, and then every slave block follows
                    // in head-module order.
                    this.m_BinaryStream.Write(dpSdbBlock.GetDPParameterBlock(
                        this.m_HeadModules,
                        this.m_MasterSystem,
                        this.m_Subnet));

                    foreach (SlaveList sl in slaveList)
                    {
                        this.m_BinaryStream.Write(sl.NormSlaveList);
                    }
                }
                else
                {
                    // With no slaves the DP SDB header is written with length zero and no slave
                    // blocks follow.
                    this.m_BinaryStream.Write(dpSdbBlock.GetDpSDBHeader(0));
                }

                this.m_BinaryStream.Write(dpLdb.GetFMSHeader());
                this.m_BinaryStream.Write(dpLdb.GetDBCloseHeader());
                return true;
            }
            catch (ObjectDisposedException)
            {
                // A write after the writer was closed, or a failed write, gives false; the
                // sections already written stay in the truncated file.
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            finally
            {
                // The streams are closed on every path, so each GenerateLdb call needs its own
                // InitializeMembers call beforehand.
                this.UnintializeFileStream();
            }
        }

        /// <summary>
        /// Defines the <see cref="SlaveList" />
        /// </summary>
        protected class SlaveList
        {
            /// <summary>
            /// Defines the m_SlaveList
            /// </summary>
            private byte[] m_SlaveList;

            /// <summary>
            /// Initializes a new instance of the <see cref="SlaveList"/> class.
            /// </summary>
            public SlaveList()
            {
            }

            /// <summary>
            /// Gets or sets the NormSlaveList
            /// </summary>
            internal byte[] NormSlaveList
            {
                // Holds one complete norm slave block as assembled by GetNormSlaveBlocks.
                get { return this.m_SlaveList; }
                set { this.m_SlaveList = value; }
            }
        }

        /// <summary>
        /// The InitializeFileStream
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        private bool InitializeFileStream()
        {
            // The list stays null unless a branch fills it, so the read-only message and the path
            // exceptions below are logged without parameters.
            object[] errorParameterList = null;
            try
            {
                // The path from GetLdbFilePath is made absolute only when it is non-empty; an
                // empty result is left for the next test.
                string fileName = this.GetLdbFilePath(this.m_CpModule);
                if (string.IsNullOrEmpty(fileName) == false)
                {
                    fileName = Path.GetFullPath(fileName);
                }

                // An empty path, or a bare ".", cannot name a file, so the path-not-found message
                // is shown with the LDB data kind as its parameter.
                if (string.Empty == fileName || "." == fileName)
                {
                    errorParameterList = new object[1];
                    errorParameterList[0] = XdbData.Ldb;
                    this.m_FeedBackHelper.Log(
                        "CC_PATH_NOT_FOUND",
                        DisplayStrategy.SingleDialog,
                        errorParameterList);
                    errorParameterList = null;
                    return false;
                }

                // A missing directory is created here; if that fails, the same message is shown
                // and no file is touched.
                if (false == NcmUtilities.CreatePathIfDontExist(fileName))
                {
                    errorParameterList = new object[1];
                    errorParameterList[0] = XdbData.Ldb;
                    this.m_FeedBackHelper.Log(
                        "CC_PATH_NOT_FOUND",
                        DisplayStrategy.SingleDialog,
                        errorParameterList);
                    errorParameterList = null;
                    return false;
                }

                // A missing file is first created empty and closed so that its attributes can be
                // read in the read-only check below.
                if (false == File.Exists(fileName))
                {
                    if (fileName != null)
                    {
                        this.m_FileStream = new FileStream(fileName, FileMode.CreateNew);
                    }

                    this.m_FileStream.Close();
                }

                if (fileName != null)
                {
                    // Only the ReadOnly flag is tested, so a read-only file is reported as such
                    // whatever further attributes it has.
                    if (FileAttributes.ReadOnly == (File.GetAttributes(fileName) & FileAttributes.ReadOnly))
                    {
                        this.m_FeedBackHelper.Log(
                            "CC_FILENAME_READONLY",
                            DisplayStrategy.SingleDialog,
                            errorParameterList);
                        return false;
                    }

                    // FileMode.Create truncates an existing file, so the new LDB replaces any
                    // earlier content.
                    this.m_FileStream = new FileStream(fileName, FileMode.Create);
                }

                // GenerateLdb writes through this writer, and UnintializeFileStream closes both it
                // and the stream.
                this.m_BinaryStream = new BinaryWriter(this.m_FileStream);

                return true;
            }
            catch (SecurityException)
            {
                // Security and unsupported-path failures return false without showing any message.
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (PathTooLongException)
            {
                // Too-long, missing-directory and missing-file errors all show the path-not-found
                // message.
                this.m_FeedBackHelper.Log(
                        "CC_PATH_NOT_FOUND",
                        DisplayStrategy.SingleDialog,
                        errorParameterList);
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                this.m_FeedBackHelper.Log(
                        "CC_PATH_NOT_FOUND",
                        DisplayStrategy.SingleDialog,
                        errorParameterList);
                return false;
            }
            catch (FileNotFoundException)
            {
                this.m_FeedBackHelper.Log(
                        "CC_PATH_NOT_FOUND",
                        DisplayStrategy.SingleDialog,
                        errorParameterList);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                // The access-denied message carries the path re-read from the module attribute,
                // which is not the absolute form used for opening.
                errorParameterList = new object[1];
                errorParameterList[0] = this.GetLdbFilePath(this.m_CpModule);
                this.m_FeedBackHelper.Log(
                    "CC_PATH_NO_ACCESS",
                    DisplayStrategy.SingleDialog,
                    errorParameterList);
                errorParameterList = null;
                return false;
            }
        }

        /// <summary>
        /// The GetLdbFilePath
        /// </summary>
        /// <param name="cp">The cp<see cref="IConfigObject"/></param>
        /// <returns>The <see cref="string"/></returns>
        private string GetLdbFilePath(IConfigBase cp)
        {
            string fileName = null;

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // The attribute is read with an empty string as its fallback value.
            fileName = cp.AttributeAccess.GetAnyAttribute<string>("PcLdbFilePath", attributeAccessCode, string.Empty);

            // A path starting with a dot is resolved against the project: text from the last dot
            // on is cut off, every remaining dot is replaced by the project path, and ".ldb" is
            // appended. Example: "./sub/plant.ldb" with project path "P" becomes "./sub/plant",
            // then "P/sub/plant", then "P/sub/plant.ldb".
            if (fileName.StartsWith("."))
            {
                string projectPath = NcmUtilities.GetProjectPath(cp);

                int lastPoint = fileName.LastIndexOf('.');

                fileName = fileName.Remove(lastPoint);

                fileName = fileName.Replace(".", projectPath);

                fileName = fileName + ".ldb";
            }

            // Paths that do not start with a dot are returned exactly as read, including an empty
            // one.
            return fileName;
        }

        /// <summary>
        /// The UnintializeFileStream
        /// </summary>
        private void UnintializeFileStream()
        {
            // The writer is closed first and then the stream; GenerateLdb calls this from its
            // finally block so the file is released after every attempt.
            this.m_BinaryStream.Close();
            this.m_FileStream.Close();
        }

        /// <summary>
        /// The GetSlaveInterfaceAndNode
        /// </summary>
        /// <param name="headModule">The headModule<see cref="IConfigObject"/></param>
        /// <param name="node">The node<see cref="IConfigObject"/></param>
        /// <returns>The <see cref="IConfigObject"/></returns>
        private IConfigBase GetSlaveInterfaceAndNode(IConfigBase headModule, ref IConfigObject node)
        {
            // The head module runs the generic "GetSlaveInterfaces" method, which fills the two
            // lists passed in, with this CP module given as master.
            IMethodData md = headModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();

            IList<IConfigObject> slaveInterfaces = new List<IConfigObject>();

            IList<IConfigObject> slaveNodes = new List<IConfigObject>();

            md.Name = "GetSlaveInterfaces";
            md.Arguments["Slaves"] = slaveInterfaces;
            md.Arguments["Nodes"] = slaveNodes;
            md.Arguments["Master"] = this.m_CpModule;

            if (headModule.BaseActions.CallMethod(md))
            {
                // A node is taken only when exactly one comes back, and the first interface is
                // used when there are several.
                if (slaveNodes.Count == 1)
                {
                    node = slaveNodes[0];
                }

                // When the call fails or returns no interface, the fallback below replaces any
                // node chosen above with the head module's own node.
                if (slaveInterfaces.Count >= 1)
                {
                    return slaveInterfaces[0];
                }
            }

            // module has no interface so return module itself
            node = NavigationUtilities.GetNode(headModule.ConfigObject, 1);
            return headModule;
        }

        /// <summary>
        /// The GetNormSlaveBlocks
        /// </summary>
        /// <returns>The <see cref="IList{SlaveList}"/></returns>
        private IList<SlaveList> GetNormSlaveBlocks()
        {
            IList<SlaveList> savedSlaveBlocks = new List<SlaveList>();
            byte[] dataBlock;
            string methodName;

            // One method-data object is filled once with the shared bus arguments and reused for
            // every slave and both data requests; only its Name changes between calls.
            IMethodData md = this.m_CpModule.HwcnBasicsFacade.CreateMethodData();

            this.InitMethodData(md);

            // Each head module yields exactly one SlaveList, in enumeration order.
            foreach (IConfigBase headModule in this.m_HeadModules)
            {
                IConfigObject node = null;
                IConfigBase slaveInterface = this.GetSlaveInterfaceAndNode(headModule, ref node);
                DpSlave dpSlave = new DpSlave();
                int inLengthAll = 0;
                int sizeOfSubBlock = 0;
                int outLengthAll = 0;

                bool hasFDLAdress;
                // The length starts at 4 and then grows by each part's size, so it equals the byte
                // count of the block assembled below.
                int lengthOfSdbBlock = 4;
                byte[] helpDataBlock;
                int offset = 0;
                // An empty array stands for a part the slave does not supply, so it adds zero
                // length and copies nothing.
                byte[] sdb2XXXParameterDataBlock = new byte[] { };
                byte[] sdb2XXXConfigDataBlock = new byte[] { };

                SlaveList sl = new SlaveList();

                // The bit with value 2 in the slave's station function status decides whether an
                // FDL address is present, which changes the slave header length.
                hasFDLAdress = (AttributeUtilities.GetStationFunctionStatusOfDpSlave(slaveInterface) & 2) != 0;

                // size of norm slave block header
                lengthOfSdbBlock += dpSlave.GetSlvHeaderBlockLength(hasFDLAdress);

                // size of sdb227xxx Parameter data block 
                methodName = "GetSdb2xxxParameterData";
                lengthOfSdbBlock += this.GetSlaveBlock(slaveInterface, md, methodName, ref sdb2XXXParameterDataBlock);
                // A non-empty parameter block gets its total length in its first two bytes, low
                // byte first, and bit 7 of its third byte set, so it needs at least three bytes.
                // Example: a 300-byte block gets 0x2C and 0x01.
                if (sdb2XXXParameterDataBlock.Length > 0)
                {
                    sdb2XXXParameterDataBlock[0] = (byte)(sdb2XXXParameterDataBlock.Length & 0xFF);
                    sdb2XXXParameterDataBlock[1] = (byte)(sdb2XXXParameterDataBlock.Length / 0x100);
                    sdb2XXXParameterDataBlock[2] = (byte)(sdb2XXXParameterDataBlock[2] | (byte)0x80); // always set Bit 7
                }
               
                //// get SlaveModList Length
                methodName = "GetSdb2xxxConfigData";
                lengthOfSdbBlock += this.GetSlaveBlock(slaveInterface, md, methodName, ref sdb2XXXConfigDataBlock);
                // The configuration block gets the same little-endian length in its first two
                // bytes before it is parsed into module sub-blocks.
                if (sdb2XXXConfigDataBlock.Length > 0)
                {
                    sdb2XXXConfigDataBlock[0] = (byte)(sdb2XXXConfigDataBlock.Length & 0xFF);
                    sdb2XXXConfigDataBlock[1] = (byte)(sdb2XXXConfigDataBlock.Length / 0x100);
                }

                lengthOfSdbBlock += dpSlave.GetSlvModListLength();

                // This call adds the size of all sub-blocks to sizeOfSubBlock, which starts at
                // zero for each slave, and returns the slave's input and output byte totals.
                IList<ModuleSubBlock> moduleSubBlocks = this.GetModuleSubBlocks(
                    sdb2XXXConfigDataBlock,
                    ref sizeOfSubBlock,
                    ref outLengthAll,
                    ref inLengthAll);

                lengthOfSdbBlock += sizeOfSubBlock;

                lengthOfSdbBlock += dpSlave.GetSlvModParDataLength();

                //// m_DpSdbblockLength = all lengths of norm slave blocks
                this.m_DpSdbblockLength += lengthOfSdbBlock;

                //// create norm slave block
                byte[] normSlaveBlock = new byte[lengthOfSdbBlock];

                // The parts are copied in a different order than their lengths were summed; offset
                // tracks the next free byte and ends at the block length.
                dataBlock = dpSlave.GetNormSlaveBlockHeader(lengthOfSdbBlock);
                Array.Copy(dataBlock, 0, normSlaveBlock, offset, dataBlock.Length);
                offset += dataBlock.Length;

                dataBlock = dpSlave.GetSlaveHeader(headModule, slaveInterface.ConfigObject, node, hasFDLAdress);
                Array.Copy(dataBlock, 0, normSlaveBlock, offset, dataBlock.Length);
                offset += dataBlock.Length;

                helpDataBlock = sdb2XXXParameterDataBlock;
                Array.Copy(helpDataBlock, 0, normSlaveBlock, offset, helpDataBlock.Length);
                offset += helpDataBlock.Length;

                // The module list header carries the sub-block size, the output and input totals,
                // and the module count.
                helpDataBlock = dpSlave.GetSlaveModList(sizeOfSubBlock, outLengthAll, inLengthAll, moduleSubBlocks.Count);
                Array.Copy(helpDataBlock, 0, normSlaveBlock, offset, helpDataBlock.Length);
                offset += helpDataBlock.Length;

                foreach (ModuleSubBlock mSubBlock in moduleSubBlocks)
                {
                    helpDataBlock = mSubBlock.Serialize();
                    Array.Copy(helpDataBlock, 0, normSlaveBlock, offset, helpDataBlock.Length);
                    offset += helpDataBlock.Length;
                }

                helpDataBlock = sdb2XXXConfigDataBlock;
                Array.Copy(helpDataBlock, 0, normSlaveBlock, offset, helpDataBlock.Length);
                offset += helpDataBlock.Length;

                helpDataBlock = dpSlave.GetSlaveModParmeterData();
                // This is the last part, so offset is not advanced after it.
                Array.Copy(helpDataBlock, 0, normSlaveBlock, offset, helpDataBlock.Length);

                sl.NormSlaveList = normSlaveBlock;
                savedSlaveBlocks.Add(sl);
            }

            return savedSlaveBlocks;
        }

        /// <summary>
        /// The GetModuleSubBlocks
        /// </summary>
        /// <param name="configData">The configData<see cref="byte[]"/></param>
        /// <param name="sizeOfSubBlock">The sizeOfSubBlock<see cref="int"/></param>
        /// <param name="outLengthAll">The outLengthAll<see cref="int"/></param>
        /// <param name="inLengthAll">The inLengthAll<see cref="int"/></param>
        /// <returns>The <see cref="IList{ModuleSubBlock}"/></returns>
        public IList<ModuleSubBlock> GetModuleSubBlocks(
            byte[] configData,
            ref int sizeOfSubBlock,
            ref int outLengthAll,
            ref int inLengthAll)
        {
            IList<ModuleSubBlock> moduleSubBlocks = new List<ModuleSubBlock>();

            // Each module the parser yields from the configuration data gets one sub-block.
            CfgDataParser cfgParser = new CfgDataParser(configData, 0x02);

            int length_byte_In_all = 0;
            int length_byte_Out_all = 0;

            foreach (CfgDataParserCfgDataModule module in cfgParser)
            {
                ModuleSubBlock moduleSubBlock = new ModuleSubBlock();

                // sizeOfSubBlock is added to and never reset, so the caller must pass zero to get
                // a per-slave total.
                sizeOfSubBlock += moduleSubBlock.SizeOf;

                if (module.IsInput)
                {
                    length_byte_In_all += module.InLength;
                }

                if (module.IsOutput)
                {
                    length_byte_Out_all += module.OutLength;
                }

                // The begin values are set after the module's own length is added, so they are
                // running totals that include this module. Example: input modules of 2 and 4 bytes
                // give InBegin values of 2 and then 6. Convert.ToUInt16 throws OverflowException
                // for a total above 65535.
                moduleSubBlock.InBegin = Convert.ToUInt16(length_byte_In_all);
                moduleSubBlock.OutBegin = Convert.ToUInt16(length_byte_Out_all);

                moduleSubBlocks.Add(moduleSubBlock);
            }

            // The ref totals are assigned here, not added to.
            inLengthAll = length_byte_In_all;
            outLengthAll = length_byte_Out_all;

            return moduleSubBlocks;
        }

        /// <summary>
        /// The GetSlaveBlock
        /// </summary>
        /// <param name="headModule">The headModule<see cref="IConfigObject"/></param>
        /// <param name="md">The md<see cref="IMethodData"/></param>
        /// <param name="methodName">The methodName<see cref="string"/></param>
        /// <param name="dataBlock">The dataBlock<see cref="byte[]"/></param>
        /// <returns>The <see cref="int"/></returns>
        private int GetSlaveBlock(IConfigBase headModule, IMethodData md, string methodName, ref byte[] dataBlock)
        {
            // Only the name changes; the arguments set by InitMethodData stay in place for this
            // call.
            md.Name = methodName;

            if (headModule.BaseActions.CallMethod(md))
            {
                // A successful call that returns anything other than a byte array throws instead
                // of returning a length.
                if (md.ReturnValue is byte[] == false)
                {
                    throw new InvalidOperationException("XddBusinessLogic::LdbManager - getting wrong return value of generic method");
                }

                dataBlock = (byte[])md.ReturnValue;
                return dataBlock.Length;
            }

            // A failed call leaves dataBlock unchanged and adds nothing to the caller's length.
            return 0;
        }

        /// <summary>
        /// The InitMethodData
        /// </summary>
        /// <param name="md">The md<see cref="IMethodData"/></param>
        private void InitMethodData(IMethodData md)
        {
            // If any of these is missing, no arguments are set, and the later method calls run
            // without them.
            if (md == null)
            {
                return;
            }

            if (this.m_CpModule == null)
            {
                return;
            }

            if (this.m_Subnet == null)
            {
                return;
            }

            // The baud rate and the watchdog are read with 0 as their fallback, and
            // AttributeUtilities derives the four watchdog factors from them.
            byte netBaudrate = this.m_Subnet.AttributeAccess.GetAnyAttribute<byte>("NetBaudrate", new AttributeAccessCode(), 0);
            long netWatchdog = this.m_Subnet.AttributeAccess.GetAnyAttribute<long>("NetWatchdog", new AttributeAccessCode(), 0);
            int watchdogFaktor1_1ms = 0;
            int watchdogFaktor2_1ms = 0;
            int watchdogFaktor1_10ms = 0;
            int watchdogFaktor2_10ms = 0;

            AttributeUtilities.GetDPWatchdogFactors(
                    netBaudrate,
                    netWatchdog,
                    ref watchdogFaktor1_1ms,
                    ref watchdogFaktor2_1ms,
                    ref watchdogFaktor1_10ms,
                    ref watchdogFaktor2_10ms);

            md.Arguments["CalculateLength"] = 0;

            md.Arguments["BusParameterCalculation"] = 0;

            // The CP module is passed both as CPU and as master, while the SDB version and the
            // read and write record numbers are fixed values.
            md.Arguments["Cpu"] = this.m_CpModule;

            md.Arguments["Master"] = this.m_CpModule;

            md.Arguments["Net"] = this.m_Subnet;

            md.Arguments["SdbVersion"] = 4;

            md.Arguments["WatchdogFaktor1_1ms"] = watchdogFaktor1_1ms;

            md.Arguments["WatchdogFaktor2_1ms"] = watchdogFaktor2_1ms;

            md.Arguments["WatchdogFaktor1_10ms"] = watchdogFaktor1_10ms;

            md.Arguments["WatchdogFaktor2_10ms"] = watchdogFaktor2_10ms;

            md.Arguments["ReadDSNr"] = 0x1;

            md.Arguments["WriteDSNr"] = 0x1;
        }
    }
}
