using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.SPL;
using Siemens.Welrator.Lang.Online.SimMemoryMapping;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Blocks.DAC
{
    /// <summary>
    /// Generic section of block builder.
    /// </summary>
    /// <typeparam name="T">Type of block object.</typeparam>
    internal sealed partial class BlockBuilder<T> : BlockBuilder, IDisposable where T : class, IIECPLObject
    {
        private readonly VELVOTROInfo m_PLC;
        private readonly ICoreObject m_ControllerTarget;
        private readonly BlockClass m_BlockClass;
        private readonly int m_Number;
        private readonly NameObjectCollection m_InitialValues;
        private readonly bool m_ReleaseNumber;

        private NotificationSuspension m_SuspendedNotification;
        private readonly PEDictionary<Type, PEDictionary<string, object>> m_InitialAttributeSets;
        private T m_BlockBL;
        private ICoreToDomainObjectSupport m_CoreToDomainObjectSupport;
        /// <summary>
        /// Reference to the containing controller target
        /// </summary>
        public VELVOTROInfo PLC
        {
            get
            {
                return m_PLC;
            }
        }
        private ICoreToDomainObjectSupport CoreToDomainObjectSupport
        {
            get
            {
                return LazyDlc.Get(ref m_CoreToDomainObjectSupport, WorkingContext, "Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
            }
        }
        private IDlcManager WorkingContext
        {
            get
            {
                return m_ControllerTarget.GetWorkingContext().DlcManager;
            }
        }
        private DlcLocater DlcLocater => m_ControllerTarget.DlcLocater();
        /// <summary>
        /// wrap dlc locater to avoid exceptions in module with core tests
        /// </summary>
        /// <typeparam name="TService">service interface</typeparam>
        /// <returns>service</returns>
        private TService GetCommonService<TService>() where TService : class
        {
            return DlcLocater.GetCommonService<TService>();
        }
        private IBlockService BlockService
        {
            get
            {
                return GetCommonService<IBlockService>();
            }
        }
        private IEngineeringState EngineeringState
        {
            get
            {
                #pragma warning disable 618
                return StateFactory.CreateEngineeringStateInstance(DlcLocater.WorkingContext, true);
                #pragma warning restore 618
            }
        }

        public bool StandardCreation { get; }

        public bool OnlySymbolicAccess { get; }

        #region Instance creation

        /// <summary>
        /// Constructs a block builder with influencing generic parameters
        /// </summary>
        public BlockBuilder(VELVOTROInfo plc, string name, BlockClass bt, int number, NameObjectCollection initialValues, ProgrammingLanguage blockLanguage)
            : this (plc, name, bt, number, DeterminateOnlySymbolicAccess(initialValues), initialValues, blockLanguage)
        {
        }
        /// <summary>
        /// Constructs a block builder with influencing generic parameters
        /// </summary>
        public BlockBuilder(VELVOTROInfo plc, string name, BlockClass bt, int number, bool onlySymbolicAccess, NameObjectCollection initialValues, ProgrammingLanguage blockLanguage)
        {
            if (plc == null)
            {
                throw new ArgumentNullException(nameof(plc));
            }
            m_BlockClass = bt;
            // Null initial values are replaced by an empty collection so later lookups never fail.
            m_InitialValues = initialValues ?? new NameObjectCollection(); // in test context can be null

            m_PLC = plc;
            m_ControllerTarget = plc.ControllerTarget;
            // A negative number means the builder chooses a free number, which also makes
            // AutoNumber the default.
            m_ReleaseNumber = number < 0;

            // Data blocks are always auto-numbered regardless of the initial values.
            var autonumber = (m_BlockClass == BlockClass.DataBlock || m_InitialValues.GetValueOrDefault("AutoNumber", m_ReleaseNumber));

            // Reads from the parameter, not the null-safe field, so null initial values must
            // already be handled by this extension.
            StandardCreation = !initialValues.GetValueOrDefault("ImportInit", false);
            if (StandardCreation)
            {
                // Notifications are held back until CreationDone releases them.
                SuspendEventing();
            }
            else
            {
                // During import a block without number and without auto-numbering cannot be
                // placed.
                if (!autonumber && (number < 0) && EngineeringState.ImportMode)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_AutoNumberingDisabledNoBlockNumber", null);
                }
            }
            // For example, number -1 takes the next free number of this block class starting at 1.
            m_Number = number < 0 ? BlockService.GetNextFreeBlockNumber(m_ControllerTarget, bt,
                                                                        1) : number;
            // Prepare the blocks initial attribute values
            m_InitialAttributeSets = SetupStandardInitializer(name, bt, m_Number, autonumber, onlySymbolicAccess, blockLanguage);
        }

        public void Dispose()
        {
            ((IBusinessLogicObject)m_BlockBL)?.CoreObject.Delete();
            m_BlockBL = null;

            // Suspended notifications are disposed without being sent when creation was not
            // completed.
            m_SuspendedNotification?.Dispose();
            m_SuspendedNotification = null;
        }

        /// <summary>
        /// Create the requested instance and returns the new instance.
        /// </summary>
        /// <returns>
        /// The new instance
        /// </returns>
        /// <param name="modelTypeId">Type of block model to be created</param>
        /// <param name="parentFolder">Location for the new object (e.g. not added into project)</param>
        /// <param name="initBlockInterface">Custom initialization of block interface. If null the default initialization is used. </param>
        /// <param name="sourceOfIDB">if a IDB is requested: DBSource object (else must be null)</param>
        public T CreateInstance(TypeId modelTypeId, ICoreObject parentFolder, Action<IBLBlockInterfaceInternal> initBlockInterface = null, ICoreObject sourceOfIDB = null)
        {
            using (new CreationOperation())
            {
                ICreateParams cParams = SetupCreateParam(parentFolder);
                cParams.CustomInitializer = sourceOfIDB;
                var context = m_ControllerTarget.Context;
                ICoreObject result = context.CreateInstance(
                    context.Meta.GetObjectType(modelTypeId), parentFolder, cParams);
                // Null when the created object is not of type T, which makes the next line fail.
                m_BlockBL = result.GetIECPLObject() as T;

                var blockInterface = (IBLBlockInterfaceInternal)m_BlockBL.BlockInterface;
                if (initBlockInterface == null)
                {
                    // The default initialization uses the IDB source, which may be null for
                    // non-instance blocks.
                    blockInterface.Initialize(sourceOfIDB);
                }
                else
                {
                    initBlockInterface(blockInterface);
                }

                // Timestamp locker enabled by internal data import --> but also for S7PB without a IDB the original timestamp values must set!
                if (m_InitialValues["InternalData"] is InternalData)
                {
                    // Locker instance
                    OpnsSystemExportImportHelper.TimestampLocker = m_BlockBL.TimeStamps.LockoutChanges();
                }

                // Renumbering is not requested here, while signature usage is activated.
                SetFinalData(result, m_InitialValues, true, false);
                return m_BlockBL;
            }
        }

        /// <summary>
        /// Finishes the creation process and returns the block object
        /// </summary>
        /// <returns>
        /// Created business block
        /// </returns>
        public T CreationDone()
        {
            var result = m_BlockBL;
            // Clearing the field hands ownership to the caller so Dispose no longer deletes the
            // block.
            m_BlockBL = null;

            m_SuspendedNotification?.SendNotifications();
            return result;
        }

        #endregion

        #region Data initialization for block aggregates
        /// <summary>
        /// Adds initializer set for a property set
        /// </summary>
        /// <typeparam name="TAttrSet">
        /// Type of the property set (multiple interface attribute set) as identified by
        /// an interface defined in Siemens.Automation.DomainModel (e.g. VelvoTroCodeAttributes)
        /// </typeparam>
        /// <param name = "initData">
        ///     Prepared initializer dictionary
        /// </param>
        public void AddInitializer<TAttrSet>(PEDictionary<string, object> initData)
            where TAttrSet : IAttributeSet
        {
            // Throws on a second set of the same type, including one created earlier by InitValue.
            m_InitialAttributeSets.Add(typeof(TAttrSet), initData);
        }

        /// <summary>
        /// Set an value to be initialized as one element in the dictionary for the attribute set type provided.<br/>
        /// A separately created dictionary (<see cref="AddInitializer"/>) overwrites these values.
        /// </summary>
        /// <typeparam name="TAttrSet">The type of the attribute set.</typeparam>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="value">The value to set.</param>
        public void InitValue<TAttrSet>(string attributeName, object value)
            where TAttrSet : IAttributeSet
        {
            PEDictionary<string, object> dict;
            if (!m_InitialAttributeSets.TryGetValue(typeof(TAttrSet), out dict))
            {
                dict = new PEDictionary<string, object>();
                m_InitialAttributeSets.Add(typeof(TAttrSet), dict);
            }
            // An existing value for the same attribute is replaced.
            dict[attributeName] = value;
        }
        #endregion

        #region Eventing

        private void SuspendEventing()
        {
            var suspensionFactory = new NotificationSuspensionFactory(m_PLC);
            m_SuspendedNotification = suspensionFactory.Suspend();
        }

        #endregion

        #region Helper methods

        private static string GetSubtype(BlockClass bt, NameObjectCollection initialValues)
        {
            var typePostfixValue = initialValues["TypePostfix"];
            string typePostfix = typePostfixValue == null ? null : typePostfixValue.ToString();
            if (!string.IsNullOrEmpty(typePostfix))
            {
                // For example the class string followed by ".Suffix" when TypePostfix is "Suffix".
                return bt.AsString() + "." + typePostfix;
            }

            return bt.AsString();
        }

        /// <summary>
        /// The initial attribute values of a new block: its name and subtype, its number, class, language, numbering
        /// and access, the header values given, the time stamps (those backed up in given internal data kept) and
        /// its make data.
        /// </summary>
        private PEDictionary<Type, PEDictionary<string, object>> SetupStandardInitializer(string name, BlockClass bt, int number, bool autonumber, bool onlySymbolicAccess, ProgrammingLanguage blockLanguage)
        {
            var initialAttributeSets = new PEDictionary<Type, PEDictionary<string, object>>
            {
                { typeof(ICoreAttributes), new PEDictionary<string, object> { { "Name", name }, { "Subtype", GetSubtype(bt, m_InitialValues) } } },
                {
                    typeof(IGeneralBlockSourceData), new PEDictionary<string, object>
                    {
                        { "Number", number },
                        { "BlockType", (Siemens.Welrator.Lang.Model.Idents.BlockType)(int)bt },
                        { "BlockLanguage", blockLanguage },
                        { "AutoNumber", autonumber },
                        { "OnlySymbolicAccess", onlySymbolicAccess }
                    }
                },
                { typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), SetupTimeStampData(Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow, m_InitialValues["InternalData"] as InternalData) },
                { typeof(Siemens.Welrator.Lang.Model.Structures.IMakeData), SetupMakeDataInitializer(blockLanguage, m_PLC.IsPlusPLC && typeof(IPlusCodeBlock).IsAssignableFrom(typeof(T))) }
            };
            SetupHeader(initialAttributeSets, m_InitialValues);
            return initialAttributeSets;
        }

        private ICreateParams SetupCreateParam(ICoreObject parent)
        {
            var cParams = new CreateParams
            {
                MakeUnique = false,
                Initializer = m_InitialAttributeSets
            };

            var uMgr = m_PLC.UnitManager;
            if (uMgr != null)
            {
                // --> program unit
                string unitname = m_InitialValues.GetUnit(() =>
                                                            {
                                                                var containingUnit = uMgr.GetContainingUnit(parent);
                                                                return containingUnit?.Name;
                                                            });

                // An unknown unit name creates the unit.
                ISwUnit unit = uMgr.FindUnit(unitname) ?? uMgr.CreateUnit(unitname, 0);
                BlockUtil.AddProgramUnitRelatedParams(cParams, ((ISplSwUnit)unit).CoreObject, m_InitialValues.GetAccess());

                // after reading the above
                if (m_BlockClass != BlockClass.DataBlock &&
                    !unit.IsDefaultUnit &&
                    ((PEDictionary<Type, PEDictionary<string, object>>)cParams.Initializer).TryGetValue(typeof(IGeneralBlockSourceData), out var header))
                {
                    // might been set by the above
                    header.Remove("AutoNumber");
                    header["OnlySymbolicAccess"] = true;
                }
            }

            return cParams;
        }
        #endregion
    }
}
