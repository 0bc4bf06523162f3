/*
 * Wraps one transfer-module relation configuration object and exposes its stored attributes (IO
 * type, source offset, target offset, length) and its link to an IO module as properties, mapping
 * a range of bits from that IO module into the bit range of a transfer module. A new relation is
 * created through the create-action framework, given the lowest free position number, and then
 * bound to a first suitable IO module and placed in the first free gap of the transfer module.
 * Changing the related module re-validates the IO types and resizes the copied range.
 * CheckConsistency reports the first rule a relation breaks through feedback messages. Sibling
 * wrappers in the shared WrapperContainer are consulted so that target ranges avoid each other;
 * dummy wrappers have no relation object and return fixed values.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule._Interfaces;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    /// <summary>
    ///  This class is used to group references of ConfigObjects of type 'TransferModuleRelation'
    /// </summary>
    internal class TransferModuleRelationWrapper : ITransferModuleRelationWrapper, IServiceProvider
    {
        /// <summary>
        /// Result of building a new relation: Fail1 comes from the private constructor when no
        /// transfer module or container is present; Fail2 to Fail6 are set in
        /// InitializeRelatedModule, in the order no module found, IO type neither input nor output,
        /// module data unreadable, no free target bit left, and no usable length.
        /// </summary>
        public enum InitializeCode
        {
            InitializeOk = 0,
            OK           = InitializeOk,
            Fail1        = 1,
            Fail2        = 2,
            Fail3        = 3,
            Fail4        = 4,
            Fail5        = 5,
            Fail6        = 6
        }

        /// <summary>
        /// Link identifier under which the relation object points at the IO module whose data it
        /// transfers; used for both reading and rewriting that link.
        /// </summary>
        private readonly int m_TransferredIOData = (int)ConfigDeviceItemData.TransferredIOData;

        /// <summary>
        /// Starts as InitializeOk in both constructors and is only lowered by the private
        /// constructor and InitializeRelatedModule, so it is meaningful only for wrappers created
        /// through CreateNewTransferModule.
        /// </summary>
        public InitializeCode CanBeInitializedConsistently { get; private set; }

        /// <summary>
        /// Type name used both to create new relation objects and to find existing relations under
        /// virtual submodules in FetchUsedIoModules.
        /// </summary>
        const string m_TransferModuleRelationTypeName                              = "MDD_PC-CP-IE-TransferModuleRelation_1.0";
        const string m_TransferModuleRelationName                                  = "TransferModuleRelation";
        /// <summary>
        /// Message keys passed to the feedback service; each one matches one failure path in
        /// CheckConsistency or in the RelatedModule setter.
        /// </summary>
        const string c_MsgOrphandedRelation                                        = "MSG_ORPHANED_RELATION";
        const string c_MsgMissingAttributes                                        = "MSG_MISSING_ATTRIBUTES";
        const string c_MsgInvalidIoTypes                                           = "MSG_INCOMPATIBLE_IOTYPES";
        const string c_MsgIncorrectLength                                          = "MSG_INCORRECT_LENGTH";
        const string c_MsgSourceOffsetOutOfBound                                   = "MSG_SOURCEOFFSET_OUT_OF_BOUNDS";
        const string c_MsgTargetOffsetOutOfBound                                   = "MSG_TARGETOFFSET_OUT_OF_BOUNDS";
        const string c_MsgWrongAssignment                                          = "MSG_WRONG_ASSIGNMENT";
        /// <summary>
        /// The configuration object that owns the relation; for wrapped existing relations it is
        /// the relation's parent.
        /// </summary>
        private       IConfigBase                                 m_TransferModule = null;

        /// <summary>
        /// Bit position inside the transfer module where the copied range starts; stored as an
        /// unsigned attribute and truncated to 16 bits on read, with 0 as the default when the
        /// attribute is missing.
        /// </summary>
        public ushort TargetOffset
        {
            get
            {
                if (!IsDummy)
                {
                    var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
                    return (ushort)m_TransferModuleRelation.AttributeAccess.GetAnyAttribute<uint>("PnIoRouterTransferModuleOffset",
                        accessCode, 0);
                }
                else
                {
                    // Dummies report the highest 16-bit value as their target position.
                    return (ushort)0xFFFF;
                }
            }
            set
            {
                if (!IsDummy)
                {
                    m_TransferModuleRelation.AttributeAccess.SetAnyAttribute<uint>("PnIoRouterTransferModuleOffset", Convert.ToUInt32(value));
                }
            }
        }
        /// <summary>
        /// Reading follows the transferred-IO-data link and returns the linked object's core
        /// object, or null for dummies and for relations without a link.
        /// </summary>
        public object RelatedModule
        {
            get
            {
                if (!IsDummy)
                {
                    IConfigBase moduleConfigObject =
                        m_TransferModuleRelation.LinkAccess.GetLinkedObject(m_TransferredIOData);
                    return moduleConfigObject?.CoreObject;
                }
                return null;
            }
            set
            {
                // Assigning null or assigning on a dummy is ignored, so the link can't be cleared
                // through this setter.
                if (!IsDummy && value != null)
                {
                    List<IoType> possibleIoTypesForRelationModule;
                    object module = TransferModule.ConfigObject.HwcnBasicsFacade.GetConfigObject(value as ICoreObject);
                    // A module offering no IO type the transfer module can accept is rejected with
                    // a message box, and the existing link and range stay unchanged.
                    if (!GetPossibleIoTypesForRelationModule((IConfigObject)module, out possibleIoTypesForRelationModule))
                    {
                        ((IConfigObject)module).HwcnBasicsFacade.FeedbackService.DefaultContext.Log("Hwcn-PnFunctions-IORouterFeedback",
                            c_MsgInvalidIoTypes, DisplayStrategy.DontClose | DisplayStrategy.DisplayInMessageBox,
                            new MessageCellParameters((ILocationNavigator)null));
                        return;
                    }

                    // The previous module and its bit length are captured before the link changes,
                    // because the resizing below compares old and new module lengths.
                    ICoreObject coreObject = RelatedModule as ICoreObject;

                    int oldMaxLength;
                    int oldSignalType;

                    GetRelevantDataFromIoModule(out oldMaxLength, out oldSignalType);

                    // The old link is removed first so the collection holds only the newly added
                    // module afterwards.
                    if (coreObject != null)
                    {
                        using (var ioDataLinkCollection = m_TransferModuleRelation.LinkAccess.GetLinkCollection(m_TransferredIOData))
                        {
                            ioDataLinkCollection.Clear();
                        }
                    }
                    using (var ioDataLinkCollection = m_TransferModuleRelation.LinkAccess.GetLinkCollection(m_TransferredIOData))
                    {
                        ioDataLinkCollection.Add((IConfigBase)module);
                    }
                    // If the stored IO type is not possible for the new module, the first allowed
                    // one is taken; this happens before the new length is read, so the new length
                    // reflects the possibly changed IO type.
                    if (!possibleIoTypesForRelationModule.Contains(IOType))
                    {
                        IOType = possibleIoTypesForRelationModule[0];
                    }
                    OnTransferModuleChanged?.Invoke();

                    // Resizing only applies when an earlier module existed; on the first
                    // assignment the range is left for the caller to set, as
                    // InitializeRelatedModule does.
                    if ((coreObject != null) && (module != null))
                    {
                        int newMaxLength;
                        int newSignalType;

                        GetRelevantDataFromIoModule(out newMaxLength, out newSignalType);

                        if (newMaxLength == oldMaxLength)
                        {
                            return;
                        }

                        if (oldMaxLength == Length)
                        {   //We copied a range as long as the IO element.
                            if (newMaxLength < oldMaxLength)
                            {
                                // Example: old module 16 bits, Length 16, new module 8 bits gives
                                // Length 16 - 8 = 8.
                                Length -= (ushort)(oldMaxLength - newMaxLength);
                            }
                            else
                            {
                                // Growing is limited by the end of the transfer module and by the
                                // nearest sibling that starts after this target offset. Example:
                                // transfer module 4 bytes gives 32 bits, this relation at 8, a
                                // sibling at 24 and a new module of 32 bits gives Length min(24 -
                                // 8, 32) = 16.
                                var maxLength = (ushort)(GetTransferModuleLength() * 8);
                                foreach (TransferModuleRelationWrapper relationModule in WrapperContainer.Container)
                                {
                                    if (relationModule != this && !relationModule.IsDummy && relationModule.TargetOffset > TargetOffset && relationModule.TargetOffset < maxLength)
                                    {
                                        maxLength = relationModule.TargetOffset;
                                    }
                                }
                                Length = (ushort)Math.Min(maxLength - TargetOffset, newMaxLength);
                            }
                        }
                        else
                        {
                            // When only part of the old module was copied, the source range is
                            // trimmed only if it now runs past the new module. Example:
                            // SourceOffset 12, Length 8, new module 16 bits gives Length 4; with
                            // SourceOffset 20 the range falls back to offset 0 and Length 1.
                            if (newMaxLength < SourceOffset + Length)
                            {
                                if (newMaxLength > SourceOffset)
                                {
                                    Length = (ushort)(newMaxLength - SourceOffset);
                                }
                                else
                                {
                                    SourceOffset  = 0;
                                    Length = 1;
                                }
                            }
                        }
                    }
                }
            }
        }  
        /// <summary>
        /// Input or output direction of the copied data, stored as an integer attribute; 0 is
        /// returned for dummies and when the attribute is missing.
        /// </summary>
        public IoType IOType
        {
            get
            {
                if (!IsDummy)
                {
                    var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
                    return (IoType)m_TransferModuleRelation.AttributeAccess.GetAnyAttribute<int>("PnIoRouterIoType",
                        accessCode, 0);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (!IsDummy)
                {
                    m_TransferModuleRelation.AttributeAccess.SetAnyAttribute<int>("PnIoRouterIoType", Convert.ToInt32(value));
                }
            }
        }
        /// <summary>
        /// Bit position inside the IO module where the copied range begins; dummies report the
        /// highest 16-bit value.
        /// </summary>
        public ushort SourceOffset
        {
            get
            {
                if (!IsDummy)
                {
                    var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
                    return (ushort)m_TransferModuleRelation.AttributeAccess.GetAnyAttribute<uint>("PnIoRouterSourceModuleMappedDataBegin",
                        accessCode, 0);
                }
                return 0xFFFF;
            }
            set
            {
                if (!IsDummy)
                {
                    m_TransferModuleRelation.AttributeAccess.SetAnyAttribute<uint>("PnIoRouterSourceModuleMappedDataBegin", Convert.ToUInt32(value));
                }
            }
        }
        /// <summary>
        /// Number of bits copied; dummies report 1.
        /// </summary>
        public ushort Length
        {
            get
            {
                if (!IsDummy)
                {
                    var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
                    return (ushort)m_TransferModuleRelation.AttributeAccess.GetAnyAttribute<uint>("PnIoRouterSourceModuleMappedDataLength",
                        accessCode, 0);
                }
else
                {
                    return 1;
                }
            }
            set
            {
                if (!IsDummy)
                {
                    // Zero is raised to 1 before it is stored, so the setter never writes an empty
                    // range; CheckConsistency still rejects a stored length of 0.
                    uint value2 = Convert.ToUInt32(value);
                    if (Convert.ToInt32(value2) < 1)
                    {
                        value2 = 1;
                    }
                    m_TransferModuleRelation.AttributeAccess.SetAnyAttribute<uint>("PnIoRouterSourceModuleMappedDataLength", value2);
                }
            }
        }
        /// <summary>
        /// A dummy has no relation object behind it; every attribute getter then returns a fixed
        /// value and every setter does nothing.
        /// </summary>
        public bool IsDummy { get; set; }
        #region ITransferModuleRelationWrapper Member
        public IConfigBase TransferModule
        {
            get
            {
                return m_TransferModule;
            }
        }
        /// <summary>
        /// Null when the wrapper is a dummy or was built around a null relation.
        /// </summary>
        public IConfigBase TransferModuleRelation
        {
            get
            {
                return m_TransferModuleRelation == null ? null : m_TransferModuleRelation.ConfigObject;
            }
        }
        /// <summary>
        /// Holds the sibling wrappers whose ranges are checked for overlaps when a range is placed
        /// or grown.
        /// </summary>
        public TransferModuleRelationWrapperContainer WrapperContainer
        {
            get { return m_WrapperContainer; }
            set { m_WrapperContainer = value; }
        }
        /// <summary>
        /// Defaults to Consistent; this class only stores the value.
        /// </summary>
        public TransferModuleRelationWrapperContainer.DegreeOfRelationConsistency DegreeOfConsistency
        {
            get { return m_DegreeOfConsistency; }
            set { m_DegreeOfConsistency = value; }
        }
        #endregion

        private TransferModuleRelationWrapperContainer             m_WrapperContainer    = null;
        private TransferModuleRelationWrapperContainer.DegreeOfRelationConsistency m_DegreeOfConsistency = TransferModuleRelationWrapperContainer.DegreeOfRelationConsistency.Consistent;
        private IConfigObject                                      m_TransferModuleRelation = null;

        /// <summary>
        /// Used only by CreateNewTransferModule, which has already checked that the container and
        /// its configuration object exist; non-dummy wrappers create and initialise a new relation
        /// object here.
        /// </summary>
        private TransferModuleRelationWrapper(TransferModuleRelationWrapperContainer container, bool isDummy)
        {
            CanBeInitializedConsistently = InitializeCode.InitializeOk;
            IsDummy = isDummy;
            m_WrapperContainer = container;
            m_TransferModule = container.ConfigObject;

            if ((m_TransferModule != null) && (m_WrapperContainer != null))
            {
                if (!isDummy)
                {
                    CreateTransferModuleRelationConfigObject();
                }
            }
            else
            {
                CanBeInitializedConsistently = InitializeCode.Fail1;
            }
        }

        /// <summary>
        /// Wraps an existing relation without creating or changing anything; IsDummy stays false
        /// and the transfer module is taken from the relation's parent.
        /// </summary>
        public TransferModuleRelationWrapper(IConfigBase transferModuleRelation, TransferModuleRelationWrapperContainer container)
        {
            CanBeInitializedConsistently = InitializeCode.InitializeOk;
            m_TransferModuleRelation = (IConfigObject)transferModuleRelation;

            if (m_TransferModuleRelation != null)
            {
                m_TransferModule = ((IConfigObject)transferModuleRelation).LinkAccess.ParentObject;
            }

            m_WrapperContainer = container;
        }

        /// <summary>
        /// Returns null when there is no container or the container has no configuration object;
        /// otherwise the caller should check CanBeInitializedConsistently to learn whether the new
        /// relation got a valid module and range.
        /// </summary>
        public static TransferModuleRelationWrapper CreateNewTransferModule(TransferModuleRelationWrapperContainer container, bool isDummy)
        {
            if (container == null)
            {
                return null;
            }

            if (container.ConfigObject == null)
            {
                return null;
            }

            TransferModuleRelationWrapper newTransferModule = new TransferModuleRelationWrapper(container, isDummy);

            return newTransferModule;
        }

        public event TransferModuleChanged OnTransferModuleChanged;

        /// <summary>
        /// Reads the related module's bit length for the current IOType. SignalType 1, also the
        /// default when the attribute is missing, uses the digital channel count and falls back to
        /// the address range in bytes times 8, for example an input range of 2 bytes gives 16 bits;
        /// any other signal type uses the address range directly. The result is false when there is
        /// no module, when SignalType could not be read, or when the length attribute could not be
        /// read.
        /// </summary>
        public bool GetRelevantDataFromIoModule(out int moduleLengthInBits, out int signalType)
        {
            IConfigObject device = this.TransferModule.HwcnBasicsFacade.GetConfigObject(RelatedModule as ICoreObject);
            if (device == null)
            {
                signalType = 0;
                moduleLengthInBits = 0;
                return false;
            }
            var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
            signalType = device.AttributeAccess.GetAnyAttribute<int>("SignalType", accessCode, 1);
            bool isOkay = accessCode.IsOkay;
            accessCode.Reset();
            if (signalType == 1)
            {
                moduleLengthInBits = IOType == IoType.Input
                    ? device.AttributeAccess.GetAnyAttribute<int>("CountInputChannelsDigital", accessCode)
                    : device.AttributeAccess.GetAnyAttribute<int>("CountOutputChannelsDigital", accessCode);
                if (!accessCode.IsOkay)
                {
                    accessCode.Reset();
                    moduleLengthInBits = IOType == IoType.Input
                        ? device.AttributeAccess.GetAnyAttribute<int>("InAddressRange", accessCode) * 8
                        : device.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", accessCode) * 8;
                }

                // A failed length read turns the result false; otherwise the success of the
                // SignalType read decides.
                isOkay = !accessCode.IsOkay ? accessCode.IsOkay : isOkay;
            }
            else
            {
                moduleLengthInBits = IOType == IoType.Input
                    ? device.AttributeAccess.GetAnyAttribute<int>("InAddressRange", accessCode) * 8
                    : device.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", accessCode) * 8;
                isOkay = !accessCode.IsOkay ? accessCode.IsOkay : isOkay;
            }
            return isOkay;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which sets a feedback message
        /// and a Failed return code: linked module present, module not shared, compatible IO types,
        /// readable module data, IO type allowed, non-zero length, source range inside the module,
        /// target range inside the transfer module. Dummies always pass.
        /// </summary>
        public bool CheckConsistency(ICheckConsistencyMethodData data)
        {
            if (!IsDummy)
            {
                if (!(RelatedModule is ICoreObject))
                {
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgOrphandedRelation, null);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                IConfigObject module = TransferModule.HwcnBasicsFacade.GetConfigObject(RelatedModule as ICoreObject);
                if (module == null)
                {
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgOrphandedRelation, null);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                // A module whose SharedIoAssignment attribute is 1 can't be used as a source.
                if ((int)module.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode()) == 1)
                {
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgWrongAssignment, this.ToString());
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                List<IoType> possibleIoTypesForRelationModule;
                if (!GetPossibleIoTypesForRelationModule(module, out possibleIoTypesForRelationModule))
                {
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgInvalidIoTypes, null);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                // The transfer module length is in bytes, while offsets and lengths are in bits.
                int maxBits = GetTransferModuleLength() * 8;
                int moduleBits;
                int signalType;
                if (!GetRelevantDataFromIoModule(out moduleBits, out signalType))
                {
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgMissingAttributes, null);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                if (possibleIoTypesForRelationModule.Count == 0 || !possibleIoTypesForRelationModule.Contains(IOType))
                {
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgInvalidIoTypes, null);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                if (Length == 0)
                {
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgIncorrectLength, null);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                if (SourceOffset < 0 || (SourceOffset + Length) > moduleBits)
                {
                    // The message shows the first and last source bit as byte.bit. Example:
                    // SourceOffset 10 and Length 8 give bits 10 and 17, shown as 1.2 and 2.1.
                    ushort sourceByte1 = SourceOffset;
                    ushort sourceByte2 = (ushort)(SourceOffset + Length - 1);
                    string[] textParameters = new string[] { sourceByte1 / 8 + "." + sourceByte1 % 8, sourceByte2 / 8 + "." + sourceByte2 % 8, this.ToString() };
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgSourceOffsetOutOfBound, textParameters);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }

                if (TargetOffset < 0 || (TargetOffset + Length) > maxBits)
                {
                    // Passes the target start as byte.bit together with the module's bit length
                    // and the transfer module's byte length.
                    object[] textParameters = new object[] { (TargetOffset / 8).ToString() + "." + (TargetOffset % 8).ToString(), moduleBits, GetTransferModuleLength() };
                    TransferModuleHelperFunctions.SetFeedbackMessage(data, c_MsgTargetOffsetOutOfBound, textParameters);
                    data.SetReturnCode(data.ConfigObject, ActionReturnCode.Failed);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the relation object itself; a dummy has none, so this is meant for real
        /// relations.
        /// </summary>
        public void DeleteDataObject()
        {
            this.TransferModuleRelation.CoreObject.Delete();
        }

        /// <summary>
        /// Length of the transfer module in bytes; zero or negative values from the helper are
        /// reported as 0.
        /// </summary>
        internal int GetTransferModuleLength()
        {
            int val = TransferModuleHelperFunctions.GetTransferModuleLength(this.TransferModule);
            if (val > 0)
            {
                return val;
            }
            return 0;
        }

        internal int GetTransferModuleIoType()
        {
            return TransferModuleHelperFunctions.GetTransferModuleIoType(this.TransferModule);
        }

        /// <summary>
        /// The list gets Input only if bit 1 is set in both the module's IoType attribute and the
        /// transfer module's IO type, and gets Output whenever the module's IoType has the Output
        /// bit, whatever the transfer module's type. For example, module 1 and transfer module 1
        /// give Input; module 1 and transfer module 0 give no Input. A missing IoType attribute
        /// leaves the list empty, and the result is true only when something was added.
        /// </summary>
        public bool GetPossibleIoTypesForRelationModule(IConfigObject module, out List<IoType> possibleIoTypes)
        {
            possibleIoTypes = new List<IoType>();

            var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
            int transferModuleIOType = GetTransferModuleIoType();
            int ioType = module.AttributeAccess.GetAnyAttribute<int>("IoType", accessCode);
            if (accessCode.IsOkay)
            {
                if (((ioType & transferModuleIOType) & 1) > 0)
                {
                    possibleIoTypes.Add(IoType.Input);
                }
                if ((ioType & (int)IoType.Output) > 0)
                {
                    possibleIoTypes.Add(IoType.Output);
                }
            }
            return possibleIoTypes.Count > 0;
        }

        //-------------------------------------------------
        // Helper functions
        //-------------------------------------------------
        static private void InitializePositionNumberAndSubType(IConfigObject transferModuleRelation)
        {
            if (transferModuleRelation == null)
            {
                return;
            }

            Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject parent = transferModuleRelation.LinkAccess.ParentObject;

            if (parent == null)
            {
                return;
            }

            // Collects the position numbers of all siblings under the parent, excluding the
            // relation itself, then assigns the lowest unused one. Example: siblings at 0, 1 and 3
            // give 2. If 0 to 0xFFFE are all taken, no position number is written.
            Dictionary<int, int> posNumbs = new Dictionary<int, int>();
            foreach (Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject co in parent.LinkAccess.GetLinkedObjects((int)DeviceItemData.DeviceItems, null))
            {
                if (co != transferModuleRelation)
                {
                    int val = AttributeUtilities.GetPositionNumber(co);
                    posNumbs[val] = 1;
                }
            }
            for (int i = 0; i < 0xFFFF; i++)
            {
                if (!posNumbs.ContainsKey(i))
                {
                    transferModuleRelation.AttributeAccess.SetAnyAttribute<int>("PositionNumber", i);
                    break;
                }
            }
        }

        /// <summary>
        /// The relation object must exist before a position number can be assigned and before the
        /// related module can be linked, so these steps run in this order; without a transfer
        /// module nothing is created and the wrapper keeps a null relation.
        /// </summary>
        private void CreateTransferModuleRelationConfigObject()
        {
            if (m_TransferModule != null)
            {
                var dlcVersion = new Siemens.Automation.Basics.DlcVersion(-1, -1, -1, -1);
                var facade = m_TransferModule.ConfigObject.HwcnBasicsFacade;
                var createActionManager = facade.CreateCreateActionManager();
                var contextTypeInfo = facade.HwcnMetaService.GetConfigObjectTypeInfo(m_TransferModuleRelationTypeName,
                    dlcVersion);
                var createActionData = facade.CreateCreateActionData();
                createActionData.Init(facade.FeedbackService.DefaultContext);
                IActionDataCreateItem createActionDataCreateItem = createActionData.AddItem(contextTypeInfo, this.m_TransferModule);
                createActionDataCreateItem.SetInitialData(Utility.AttributeSetICoreAttributes, "Name", m_TransferModuleRelationName);
                createActionManager.Execute(createActionData);
                m_TransferModuleRelation = (IConfigObject)createActionDataCreateItem.Target;
                InitializePositionNumberAndSubType(m_TransferModuleRelation);
                InitializeRelatedModule();
            }
        }

        private void InitializeRelatedModule()
        {      //Initialize related module
            // The transfer module's IO type decides the search: input transfer modules take the
            // first input module found, all others take an output-capable module.
            if (GetTransferModuleIoType() == (int)IoType.Input)
            {
                RelatedModule = InitializeRelatedModuleForInputTransferModule();
            }
            else
            {
                RelatedModule = InitializeRelatedModuleForOutputTransferModule();
            }
            // Defaults written before any check so the relation has a valid range even when
            // initialisation stops early.
            TargetOffset = 0;
            Length = 1;

            if (!(RelatedModule is ICoreObject))
            {
                CanBeInitializedConsistently = InitializeCode.Fail2;
                return;
            }
            if (IOType != IoType.Input && IOType != IoType.Output)
            {
                CanBeInitializedConsistently = InitializeCode.Fail3;
                return;
            }

            if (CanBeInitializedConsistently != InitializeCode.InitializeOk)
            {
                return;
            }

            int iTmp1;
            int iTmp2;
            // Fail4 is recorded without returning; the gap search below still runs but its result
            // is not written back because the code is no longer InitializeOk.
            if (!GetRelevantDataFromIoModule(out iTmp1, out iTmp2))
            {
                CanBeInitializedConsistently = InitializeCode.Fail4;
            }
            // The wanted length is the module's bit length, capped by the transfer module's total
            // bits.
            iTmp1 = Math.Min(iTmp1, GetTransferModuleLength() * 8);
            int iLength = iTmp1;

            int iSourceOffset = 0;
            int iIndex = 0;
            // Searches for the lowest target bit not covered by any non-dummy sibling. Whenever
            // the candidate falls inside a sibling's range, it jumps to that range's end and the
            // scan restarts from the first sibling with the full length; siblings starting later
            // cap the length at the gap before them. Example: 32 bits, module 16 bits, siblings at
            // 0 length 8 and at 12 length 4 give offset 8 and length 4.
            while ((iIndex < WrapperContainer.Container.Count) && (iSourceOffset < GetTransferModuleLength() * 8))
            {
                TransferModuleRelationWrapper relationWrapper = WrapperContainer.Container[iIndex];
                if ((relationWrapper != this) && (!relationWrapper.IsDummy))
                {
                    if (relationWrapper.TargetOffset <= iSourceOffset	&& iSourceOffset < relationWrapper.TargetOffset + relationWrapper.Length && relationWrapper.Length >= 1)
                    {
                        iSourceOffset = (ushort)(relationWrapper.TargetOffset + relationWrapper.Length);
                        iLength = iTmp1;
                        iIndex = 0;
                        continue;
                    }
                    if (relationWrapper.TargetOffset > iSourceOffset) 
                    {
                        iLength = Math.Min(iLength, relationWrapper.TargetOffset - iSourceOffset);
                    }
                }
                iIndex++;
            }
            // The gap can't run past the end of the transfer module.
            iLength = Math.Min(iLength, GetTransferModuleLength() * 8 - iSourceOffset);

            if (iSourceOffset >= GetTransferModuleLength() * 8)
            {
                CanBeInitializedConsistently = InitializeCode.Fail5;
            }
            if (iLength <= 0 || iLength > iTmp1)
            {
                CanBeInitializedConsistently = InitializeCode.Fail6;
            }
            // The found range replaces the defaults only when every earlier step succeeded.
            if (CanBeInitializedConsistently == InitializeCode.InitializeOk)
            {
                Length = (ushort)iLength;
                TargetOffset = (ushort)iSourceOffset;
            }
        }

        /// <summary>
        /// Walks the devices of the controller three levels above the transfer module and returns
        /// the first input module found; for central devices the controller object itself is
        /// searched instead of its device. Returns null when none is found.
        /// </summary>
        private ICoreObject InitializeRelatedModuleForInputTransferModule()
        {
            foreach (IConfigObject controller in NavigationUtilities.GetDevicesOfController(this.TransferModule.LinkAccess.ParentObject.LinkAccess.ParentObject.LinkAccess.ParentObject))
            {
                IConfigObject device = NavigationUtilities.GetDevice(controller);
                if (device.AttributeAccess.GetAnyAttribute<bool>("IsCentral", new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode(), false))
                {
                    device = controller;
                }
                IEnumerable<Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject> modules = NavigationUtilities.GetRelevantIOModulesOfDevice(device, includeOutputModules: false);
                if (modules != null)
                {
                    foreach (Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject module in modules)
                    {
                        return module.ConfigObject.CoreObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Prefers an output-capable module that no output relation under the virtual submodules
        /// already uses; if every candidate is in use, the first used one met is returned, and null
        /// when there are no candidates.
        /// </summary>
        private ICoreObject InitializeRelatedModuleForOutputTransferModule()
        {
            ICollection<ICoreObject> usedIoModules = new List<ICoreObject>();

            foreach (IConfigObject virtualModule in NavigationUtilities.GetVirtualSubmodules(this.TransferModule.ConfigObject.LinkAccess.ParentObject.LinkAccess.ParentObject))
            {
                FetchUsedIoModules(virtualModule, usedIoModules);
            }

            ICoreObject firstFoundIoModule = null;

            foreach (IConfigObject controller in NavigationUtilities.GetDevicesOfController(this.TransferModule.LinkAccess.ParentObject.LinkAccess.ParentObject.LinkAccess.ParentObject))
            {
                IConfigObject device = NavigationUtilities.GetDevice(controller);
                if (device.AttributeAccess.GetAnyAttribute<bool>("IsCentral", new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode(), false))
                {
                    device = controller;
                }
                IEnumerable<Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject> modules = NavigationUtilities.GetRelevantIOModulesOfDevice(device, includeOutputModules: true);
                if (modules != null)
                {
                    foreach (Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject module in modules)
                    {
                        if (!usedIoModules.Contains(module.ConfigObject.CoreObject))
                        {
                            return module.ConfigObject.CoreObject;
                        }
                        else
                        {
                            if (firstFoundIoModule == null)
                            {
                                firstFoundIoModule = module.ConfigObject.CoreObject;
                            }
                        }
                    }
                }
            }
            return firstFoundIoModule;
        }

        /// <summary>
        /// Adds to the list the related module of each relation below the virtual module whose
        /// transfer module has the output IO type; the relations are only wrapped, not changed.
        /// </summary>
        private void FetchUsedIoModules(IConfigObject virtualModule, ICollection<ICoreObject> usedIoModules)
        {
            var dlcVersion = new Siemens.Automation.Basics.DlcVersion(-1, -1, -1, -1);
            var contextTypeInfo = virtualModule.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(m_TransferModuleRelationTypeName, dlcVersion);
            foreach (Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase relation in virtualModule.LinkAccess.GetLinkedObjects((int)Siemens.Automation.DomainModel.DeviceItemData.Children, contextTypeInfo))
            {
                TransferModuleRelationWrapper relationWrapper = new TransferModuleRelationWrapper(relation, WrapperContainer);
                if ((relationWrapper != null) && (relationWrapper.RelatedModule != null)
                    && ((IoType)relationWrapper.GetTransferModuleIoType() == IoType.Output))
                {
                    usedIoModules.Add(relationWrapper.RelatedModule as ICoreObject);
                }
            }
        }

        /// <summary>
        /// Builds "device / module (position)", with the parent's name put in front of the module
        /// name for submodules that are not internal; returns an empty string when there is no
        /// related module.
        /// </summary>
        public override string ToString()
        {
            string tmp = string.Empty;
            if (RelatedModule != null)
            {
                if (RelatedModule is ICoreObject)
                {
                    ICoreObject module = RelatedModule as ICoreObject;
                    IConfigObject module1 = m_TransferModule.HwcnBasicsFacade.GetConfigObject(module);
                    var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
                    string moduleName = module1.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, ""); 
                    if (DeviceItemType.IsSubModule(module1) && !Subtype.IsInternal(module1))
                    {   
                        moduleName = AttributeUtilities.GetName(NavigationUtilities.GetParent(module1)) + " / " + moduleName; 
                    }                    
                    string deviceName = GetDeviceName(module1);
                    // A fresh access code is used so that the result of the earlier name read does
                    // not affect this read.
                    string positionNumber = module1.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode.GetNew(), 0).ToString();
                    tmp = deviceName + " / " + moduleName + " (" + positionNumber + ")";
                }

else
                {
                    tmp = RelatedModule.ToString();
                }
            }
            return tmp;
        }

        /// <summary>
        /// Falls back to the name of the module's device when the internal-module path yields no
        /// name or the module is not internal.
        /// </summary>
        private string GetDeviceName(IConfigObject module)
        {
            var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
            string deviceName = String.Empty;

            if (Subtype.IsInternal(module))
            {   // Device name of internal modules of MA RTS devices is the container name of the I-Slave
                IConfigObject parent = module.LinkAccess.ParentObject;
                if (parent != null)
                {
                    IConfigObject grandParent = parent.LinkAccess.ParentObject;
                    if (grandParent != null)
                    {
                        IConfigObject iSlave = grandParent.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.ISlave);
                        if (iSlave != null)
                        {
                            IConfigObject container = iSlave.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                            if (container != null)
                            {
				deviceName = container.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, String.Empty);
                            }
                        }
                    }
                }
            }

            if (String.IsNullOrEmpty(deviceName))
            {
                deviceName = NavigationUtilities.GetDevice(module).AttributeAccess.GetAnyAttribute<string>("Name", accessCode, String.Empty);
            }

            return deviceName;
        }

        /// <summary>
        /// Lets callers asking for a core object get the related module; every other service type
        /// yields null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ICoreObject))
            {
                return RelatedModule;
            }
            return null;
        }
    }
}
