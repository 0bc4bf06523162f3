/*
 * Collects the pieces of one wire through its Add methods (a UId, a powerline flag and an ordered
 * list of connections) and, when Done runs, turns them into a wire object with attributes and a
 * list of wire types. Connections to parts become open-branch or named connections depending on
 * the pin name. Connections to references become ident or open connections depending on whether
 * the matching reference in the owning net carries ident data. Also present are small data
 * holders, a command target for the two protection command IDs that drives a context step by step,
 * and an importer that keeps recreation info per block or tag table until import mode ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic._CommandHandling._AccessControl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.Data;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    internal class WireFromFLD : ElementFromFLD, IExchangeWireEOM
    {
        /// <summary>
        /// Stays null until AddUId is called, in which case GetWireAttributeOpns writes UId 0.
        /// </summary>
        private int? m_uId;
        /// <summary>
        /// Null and false give the same result: no powerrail entry. Only true adds one.
        /// </summary>
        private bool? m_IsPowerline;
        /// <summary>
        /// Insertion order is kept, so the wire types follow the order of the Add calls, after any
        /// powerrail entry.
        /// </summary>
        private IList<IBaseConnection> m_Connections = new List<IBaseConnection>();

        public WireFromFLD(NetFromFLD netFromFLD) : base(netFromFLD)
        {
        }

        private WireAttributeOpns GetWireAttributeOpns()
        {
            return new WireAttributeOpns
            {
                UId = m_uId.GetValueOrDefault()
            };
        }

        /// <summary>
        /// Builds the wire types with the powerrail entry first, then one entry per connection.
        /// Example: powerline true, then part 5 pin "IN1", then reference 3 without ident data
        /// gives [Powerrail, NameCon(5, "IN1"), OpenCon(3)].
        /// </summary>
        private IList<WireTypeOpns> GetWireTypeOpnsList(IIdentManager identManager)
        {
            List<WireTypeOpns> wireTypes = new List<WireTypeOpns>();
            bool? isPowerline = m_IsPowerline;
            if (isPowerline.HasValue && isPowerline.GetValueOrDefault())
            {
                wireTypes.Add(new WireTypeOpns
                {
                    IsPowerrailDefined = true,
                    Powerrail = PowerrailOpns.Fill()
                });
            }
            foreach (IBaseConnection connection in m_Connections)
            {
                // ConnectionToCallPartParameterData derives from ConnectionToPartData, so
                // call-part parameter connections also take this branch.
                if (connection is ConnectionToPartData connectionToPartData)
                {
                    // The comparison is ordinal and case-sensitive. Only the exact pin name
                    // "Openbranch" yields an open branch, and that entry carries no part UId.
                    if (string.Equals("Openbranch", connectionToPartData.ConnectionName))
                    {
                        wireTypes.Add(new WireTypeOpns
                        {
                            IsOpenBranchDefined = true,
                            Openbranch = OpenbranchOpns.Fill()
                        });
                    }
                    else
                    {
                        // A part connection with a null PartUId is written with UId 0.
                        wireTypes.Add(new WireTypeOpns
                        {
                            IsNameConDefined = true,
                            NameCon = NameConOpns.Fill(connectionToPartData.PartUId.GetValueOrDefault(), connectionToPartData.ConnectionName)
                        });
                    }
                    continue;
                }
                // Whether the target is an ident connection or an open connection depends only on
                // the referenced element in the owning net.
                if (connection is ConnectionToReferenceData connectionToReferenceData)
                {
                    int referenceUId = connectionToReferenceData.ReferenceUId;
                    bool hasIdent = ReferenceHasIdent(identManager, referenceUId);
                    if (hasIdent)
                    {
                        wireTypes.Add(new WireTypeOpns
                        {
                            IsIdentConDefined = true,
                            IdentCon = IdentConOpns.Fill(referenceUId)
                        });
                    }
                    else
                    {
                        wireTypes.Add(new WireTypeOpns
                        {
                            IsOpenConDefined = true,
                            OpenCon = OpenConOpns.Fill(referenceUId)
                        });
                    }
                    continue;
                }
                // Any other IBaseConnection implementation aborts the whole build, so Done returns
                // no partial list.
                throw new NotImplementedException("unhandled connection type");
            }
            return wireTypes;
        }

        /// <summary>
        /// Searches the owning net's References for the first entry whose UId has a value equal to
        /// referenceUId. It returns true only if such a reference exists and its IdentData is not
        /// null. A missing reference counts as having no ident. A null identManager throws before
        /// the search starts.
        /// </summary>
        private bool ReferenceHasIdent(IIdentManager identManager, int referenceUId)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            bool result = false;
            // The HasValue test keeps a reference with a null UId from matching referenceUId 0
            // through GetValueOrDefault.
            ReferenceFromFLD referenceFromFLD = NetFromFLD.References.Where((ReferenceFromFLD reference) => reference.UId.GetValueOrDefault() == referenceUId && reference.UId.HasValue).FirstOrDefault();
            result = ((referenceFromFLD?.IdentData) != null);
            return result;
        }

        /// <summary>
        /// Each call overwrites the previous UId and always reports success.
        /// </summary>
        public bool AddUId(int uId)
        {
            m_uId = uId;
            return true;
        }

        /// <summary>
        /// Each call overwrites the previous flag and always reports success.
        /// </summary>
        public bool AddIsPowerline(bool isPowerline)
        {
            m_IsPowerline = isPowerline;
            return true;
        }

        /// <summary>
        /// Duplicates are not filtered. Each call adds another connection, which later yields
        /// another wire type.
        /// </summary>
        public bool AddConnectionToReference(int referenceUId)
        {
            m_Connections.Add(new ConnectionToReferenceData
            {
                ReferenceUId = referenceUId
            });
            return true;
        }

        /// <summary>
        /// The comment id is stored and the comment text is left null. Neither is read when the
        /// wire types are built.
        /// </summary>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId)
        {
            m_Connections.Add(new ConnectionToPartData
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = null
            });
            return true;
        }

        /// <summary>
        /// Stores the same fields as a part connection. Because of the subclass relation, the type
        /// builder turns it into a named connection or an open branch just like a part connection.
        /// </summary>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId)
        {
            m_Connections.Add(new ConnectionToCallPartParameterData
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = null
            });
            return true;
        }

        /// <summary>
        /// Call this after all Add calls. The collected state is not reset, so a second call builds
        /// from the same UId, flag and connections again. IsWireTypeDefined is false when the list
        /// is empty, for example with no powerline and no connections.
        /// </summary>
        public bool Done(IIdentManager identManager)
        {
            WireOpns newWireOpns = GetNewWireOpns();
            newWireOpns.Attributes = GetWireAttributeOpns();
            newWireOpns.WireTypesList = GetWireTypeOpnsList(identManager);
            newWireOpns.IsWireTypeDefined = (newWireOpns.WireTypesList != null && newWireOpns.WireTypesList.Count > 0);
            return true;
        }
    }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.Data
{
    internal class BaseTemplate
    {
        public string Name
        {
            get;
            set;
        }
    }

    internal class ConnectionToCallPartParameterData : ConnectionToPartData
    {
    }

    /// <summary>
    /// Each public field and its property share the same storage, so writing through either one
    /// changes what the other returns.
    /// </summary>
    internal class ConnectionToPartData : IBaseConnection
    {
        public int? m_PartUId;

        public string m_ConnectionName;

        public int? m_CommentId;

        public string m_CommentString;

        public int? PartUId
        {
            get
            {
                return this.m_PartUId;
            }
            set
            {
                this.m_PartUId = value;
            }
        }

        public string ConnectionName
        {
            get
            {
                return this.m_ConnectionName;
            }
            set
            {
                this.m_ConnectionName = value;
            }
        }

        public int? CommentId
        {
            get
            {
                return this.m_CommentId;
            }
            set
            {
                this.m_CommentId = value;
            }
        }

        public string CommentString
        {
            get
            {
                return this.m_CommentString;
            }
            set
            {
                this.m_CommentString = value;
            }
        }
    }

    internal class ConnectionToReferenceData : IBaseConnection
    {
        /// <summary>
        /// Not nullable, so an unset reference connection carries UId 0.
        /// </summary>
        public int ReferenceUId
        {
            get;
            set;
        }
    }

    internal class EquationContainer
    {
        public bool Valid
        {
            get;
            set;
        }

        public string Equation
        {
            get;
            set;
        }
    }

    internal class TemplateCardinality : BaseTemplate
    {
        public int Cardinality
        {
            get;
            set;
        }
    }

    internal class TemplateOperation : BaseTemplate
    {
        public string Operation
        {
            get;
            set;
        }
    }

    internal class TemplateType : BaseTemplate
    {
        public string Type
        {
            get;
            set;
        }

        public bool Auto
        {
            get;
            set;
        }
    }

    internal class ViewInfoData
    {
        public bool Start
        {
            get;
            set;
        }

        public int Heigth
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public int XPos
        {
            get;
            set;
        }

        public int YPos
        {
            get;
            set;
        }
    }

}

namespace Siemens.Welrator.Lang.Openness.Protection
{
    /// <summary>
    /// Handles only the commands "IECPL.Openess.Protection.Protect" and
    /// "IECPL.Openess.Protection.Unprotect". It executes them by running a command context step by
    /// step and never offers them in the UI.
    /// </summary>
    internal class OpennessKhpCommandTarget : ICommandTarget
    {
        /// <summary>
        /// Returns null for every command, so no macro text is produced.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Creates a context for the command and asks it for its first step. It calls Proceed as
        /// long as the current step reports the CallStack state, then returns what End gives for
        /// the last step. The using block disposes the context on both the normal path and the
        /// exception path.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            CommandResult commandResult = new CommandResult(0);
            try
            {
                using (ManageKhpCommandContext manageKhpCommandContext = ManageKhpCommandContext.CreateForOpeness(command))
                {
                    ICommandStep<ManageKhpCommandContext> opennessCommandStep = manageKhpCommandContext.GetOpennessCommandStep();
                    while (opennessCommandStep.State == CommandStateEnum.CallStack)
                    {
                        opennessCommandStep = opennessCommandStep.Proceed();
                    }
                    return opennessCommandStep.End();
                }
            }
            catch (RecoverableException e)
            {
                // Only a RecoverableException is turned into a result, carrying return code 7 and
                // the exception. Any other exception propagates to the caller.
                commandResult = new CommandResult((CommandReturnCodes)7);
                commandResult.Exception = e;
                return commandResult;
            }
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // All three outputs start empty so that every early return still leaves them assigned.
            tooltipText = (detailedDescription = (simpleDescription = new MultiLanguageString(string.Empty)));
            if (command.CommandID != "IECPL.Openess.Protection.Protect" && command.CommandID != "IECPL.Openess.Protection.Unprotect")
            {
                return;
            }
            // A null or empty object list leaves all three descriptions empty.
            if (command.CommandObjects == null || command.CommandObjects.Count < 1)
            {
                return;
            }
            if (command.CommandObjects.Count == 1)
            {
                // If the single object is not an IAdvancedBlockProtectionProvider, or its block
                // has no core object, the description stays empty. Otherwise the block name is
                // inserted in double quotes.
                ICoreObject coreObject = (command.CommandObjects[0] as IAdvancedBlockProtectionProvider)?.Block.CoreObject;
                if (coreObject != null)
                {
                    simpleDescription = new MultiLanguageString("UndoDescritionManageKHPResX", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService", "\"" + coreObject.GetName() + "\"");
                }
            }
            else
            {
                // For two or more objects, a generic text without names is used.
                simpleDescription = new MultiLanguageString("UndoDescriptionManageManyKHPResX", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
            }
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Every command gets the same undo behavior, whatever its ID.
            return TargetUndoBehavior.DeleteTargetStack;
        }

        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Returns true for exactly the two protection IDs. The comparison is case-sensitive,
            // and any other ID gives false.
            if (!(command.CommandID == "IECPL.Openess.Protection.Protect"))
            {
                return command.CommandID == "IECPL.Openess.Protection.Unprotect";
            }
            return true;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }
            // Always disables the UI element and returns false, regardless of the command.
            updateUI.Enabled = false;
            return false;
        }
    }
}

namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    internal class OpnsProDiagInstSupervisionImporter : DlcBase, IOpnsProDiagInstSupervisionImporter
    {
        /// <summary>
        /// Keyed by the block or tag table core object. An entry is removed when it is used for
        /// recreation, and the whole store is cleared once import mode ends.
        /// </summary>
        private readonly IDictionary<ICoreObject, IInstSupervisionContainerRecreationInfo> m_RecreationInfosForDbsAndTagTables = new Dictionary<ICoreObject, IInstSupervisionContainerRecreationInfo>();
        private ISupervisionManager m_SupervisionManager;
        private IEngineeringState m_EngineeringState;

        /// <summary>
        /// Both services are resolved here. The other methods depend on them, so calls made before
        /// Attach would reach null fields.
        /// </summary>
        protected override void Attach()
        {
            m_SupervisionManager = base.WorkingContext.DlcResolver.Get<ISupervisionManager>();
            m_EngineeringState = base.WorkingContext.DlcResolver.Get<IEngineeringState>();
        }

        /// <summary>
        /// Reacts only when the new mode is not import mode. It then drops every stored entry and
        /// unsubscribes this handler.
        /// </summary>
        private void EngineeringStateOnModeChanged(object sender, EngineeringModeEventArgs e)
        {
            if (!e.ImportMode)
            {
                m_RecreationInfosForDbsAndTagTables.Clear();
                m_EngineeringState.ModeChanged -= EngineeringStateOnModeChanged;
            }
        }

        public void StoreRecreationInfoForBlockOrTagTable(ICoreObject blockOrTagTableCoreObject, IInstSupervisionContainerRecreationInfo recreationInfo)
        {
            // A null recreationInfo throws before anything is stored or subscribed. A later call
            // for the same object replaces the earlier info.
            m_RecreationInfosForDbsAndTagTables[blockOrTagTableCoreObject] = (recreationInfo ?? throw new ArgumentNullException("recreationInfo"));
            // Subscribing here lets the store be emptied when import leaves import mode.
            m_EngineeringState.ModeChanged += EngineeringStateOnModeChanged;
        }

        /// <summary>
        /// Takes the stored info out of the store and dispatches on the object kind. A data block
        /// has all its instance supervisions created. Any other object first has its remaining UDT
        /// instance supervisions deleted, then gets them created for all contained UDT instances.
        /// Without stored info, the value passed on is null.
        /// </summary>
        public void RecreateInstSupervisionsWithStoredInfo(ICoreObject blockOrTagTableCoreObject, IInstSupervisionRecreationErrorHandler instSupervisionRecreationErrorHandler)
        {
            if (blockOrTagTableCoreObject == null)
            {
                throw new ArgumentNullException("blockOrTagTableCoreObject");
            }
            if (m_RecreationInfosForDbsAndTagTables.TryGetValue(blockOrTagTableCoreObject, out var value))
            {
                // Removing the entry means a second call for the same object finds no info and
                // passes null.
                m_RecreationInfosForDbsAndTagTables.Remove(blockOrTagTableCoreObject);
            }
            if (IecplUtilities.GetIECPLObject(blockOrTagTableCoreObject) is IDataBlock dataBlock)
            {
                m_SupervisionManager.CreateAllInstSupervisionsOfDataBlock(dataBlock, value, instSupervisionRecreationErrorHandler);
                return;
            }
            DeleteRemainingInstSupervisionsOnTagTable(blockOrTagTableCoreObject);
            m_SupervisionManager.CreateAllUdtInstSupervisionsForAllContainedUdtInstances(blockOrTagTableCoreObject, value, instSupervisionRecreationErrorHandler);
        }

        private void DeleteRemainingInstSupervisionsOnTagTable(ICoreObject blockOrTagTableCoreObject)
        {
            // The cast throws InvalidCastException if the supervision manager does not also
            // implement IProDiagServiceProvider.
            ISupervisionContainerProvider supervisionContainerProvider = ((IProDiagServiceProvider)m_SupervisionManager).SupervisionContainerProvider;
            IUdtInstSupervisionContainer udtInstSupervisionContainer = supervisionContainerProvider.GetUdtInstSupervisionContainer(blockOrTagTableCoreObject);
            // An object without a UDT instance supervision container has nothing to delete.
            if (udtInstSupervisionContainer == null)
            {
                return;
            }
            // The supervisions of all groups are flattened and copied into a list first, so that
            // deleting them does not change the collections while they are being enumerated.
            List<IUdtInstSupervision> supervisions = (from g in udtInstSupervisionContainer.AggregatedUdtInstSupervisionGroups
                                              from s in g.AssignedUdtInstSupervisions
                                              select s).ToList();
            foreach (IUdtInstSupervision item in supervisions)
            {
                item.Delete();
            }
        }
    }

}
