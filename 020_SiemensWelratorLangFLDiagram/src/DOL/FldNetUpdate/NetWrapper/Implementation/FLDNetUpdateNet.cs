/*
 * Wraps one IFLDNet and exposes it through the net-update interfaces, passing most calls on to the
 * net or to its Dependency (working context, parent block, compile unit, ident manager). The ident
 * manager, operand-type updater, message logger, access helper and net builder are created on
 * first access and then cached, so every later call on the same wrapper returns that same
 * instance. Other members build a new object on each call: the IEC data-type helper, the location
 * content check and the xref adapter. The class is also its own IUIdProvider, so UIDs it hands out
 * come from the net's NextUID.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.AdaptXRef;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation
{
    internal class FLDNetUpdateNet : IFLDNetUpdateNet, IUIdProvider
    {
        private IFLDUpdateOperandTypeOfConstants m_UpdateOperandTypeOfConstants;
        private IFLDNetUpdateIdentManager m_FLDNetUpdateIdentManager;
        private IFLDNetUpdateNetAccessHelper m_FLDNetUpdateNetAccessHelper;
        private IFLDNetUpdateNetBuilderHelper m_FLDNetUpdateNetBuilderHelper;
        private IFLDNetUpdateMessageLogger m_FLDNetUpdateErrorLogger;

        private IFLDNet Net { get; }

        /// <summary>
        /// Read through Net.Dependency on every access rather than stored, so it always reflects
        /// the net's current dependency.
        /// </summary>
        private IWorkingContext WorkingContext => Net.Dependency.WorkingContext;

        private IBlock Parent => Net.Dependency.Parent;

        /// <summary>
        /// Write-only; the value goes straight to the net and is not kept here.
        /// </summary>
        public bool Routed { set => Net.Routed = value; }

        public ICompileUnit CompileUnit => Net.Dependency.CompileUnit;

        public IFLDNetUpdateIdentManager IdentManager 
        {
            get 
            {
                if (m_FLDNetUpdateIdentManager == null)
                { 
                    // Parent must implement ITargetInfoProvider, or this cast throws on first
                    // access. The PLC library it supplies is fixed into the cached ident manager
                    // from then on.
                    m_FLDNetUpdateIdentManager = new FLDNetUpdateIdentManager(Net.Dependency.IdentManager,((ITargetInfoProvider)Parent).PLC.PlcLibrary);
                }
                return m_FLDNetUpdateIdentManager;
            }
        }

        public IFLDUpdateOperandTypeOfConstants UpdateOperandTypeOfConstants
        { 
            get
            {
                if (m_UpdateOperandTypeOfConstants == null)
                {
                    // Built by a factory from the net, once per wrapper.
                    m_UpdateOperandTypeOfConstants = UpdateOperandTypeOfConstantsHelper.Create(Net);
                }
                return m_UpdateOperandTypeOfConstants;
            }
        }

        public bool UpdatedContentOnRead => Net.UpdatedContentOnRead;

        public IFLDNetSyntaxCheckAndParserContainer SyntaxCheckAndParserContainer => Net.Dependency.SyntaxCheckAndParserContainer;

        /// <summary>
        /// Returns this object, so GetUId is reached only through the IUIdProvider interface.
        /// </summary>
        public IUIdProvider UIdProvider => this;

        public IFLDNetUpdateMessageLogger MessageLogger
        {
            get
            {
                if (m_FLDNetUpdateErrorLogger == null)
                {
                    m_FLDNetUpdateErrorLogger = new FLDNetUpdateMessageLogger(Net);
                }

                return m_FLDNetUpdateErrorLogger;
            }
        }

        public IIdentInfo IdentInfo =>  Net.Dependency.IdentInfo;


        public FLDNetUpdateNet(IFLDNet net) 
        {
            // Every other member relies on Net being non-null, so a null net is rejected here.
            Net = net ?? throw new ArgumentNullException(nameof(net));
        }
        public bool CheckOperand(IFLDNetUpdateReference r, IFLDNetUpdatePart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId)
        {
            // The update-layer arguments are cast back to the concrete FLD interfaces, so r and
            // part must be objects that also implement IFLDReference and IFLDPart.
            return Net.NetCheck.CheckOperandForCallUpdate((IFLDReference)r, (IFLDPart)part, pin, fldConnectionUId);
        }

        public IIdent ParseIdent(string str, CrossRefLocation? xref, TypeClass? ot)
        {
            return Net.ParseIdent(str, xref, ot);
        }
        public IFLDNetUpdateDataTypesForIECStarInstructions GetNewUpdateDataTypesForIECStarInstructionsInstance()
        {
            // Unlike the cached helpers, this returns a new instance on every call.
            return new FLDNetUpdateDataTypesForIECStarInstructions(Net);
        }

        public IFLDNetUpdateNetAccessHelper AccessHelper
        {
            get
            {
                if (m_FLDNetUpdateNetAccessHelper == null)
                {
                    m_FLDNetUpdateNetAccessHelper = new FLDNetUpdateNetAccessHelper(Net);
                }
                return m_FLDNetUpdateNetAccessHelper;
            }
        }
        public IFLDNetUpdateNetBuilderHelper NetBuilder
        {
            get 
            {
                if (m_FLDNetUpdateNetBuilderHelper == null)
                {
                    m_FLDNetUpdateNetBuilderHelper = new FLDNetUpdateNetBuilderHelper(Net);
                }
                return m_FLDNetUpdateNetBuilderHelper;
            }
        }
        public bool GetSettingsValueForDeleteActualParameterOnAdaption()
        {
            // Falls back to false when no settings service is available in the working context.
            bool result = false;
            ISettingsService settingsService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ISettingsService>(WorkingContext);
            if (settingsService != null)
            {
                // The path names the compile setting for deleting actual parameters when a call is
                // adapted.
                result = settingsService.GetValue<bool>("Simatic/Lang/Frame/Compile/DeleteActualParameterOnAdaption");
            }
            return result;
        }

        public bool CodeBlockIsLockedInstanceOfLibraryUserType()
        {
            // The constructor already forbids a null Net, but Dependency or Parent may still be
            // null. In that case this returns false instead of throwing.
            if (Net == null || Net.Dependency == null || Net.Dependency.Parent == null)
            {
                return false;
            }
            // The parent must implement IIECPLObject for this cast to succeed.
            return ((IIECPLObject)Net.Dependency.Parent).IsLockedInstanceOfLibraryUserType;
        }

        public bool AdaptXRefLocations(IEnumerable<OperandUpdateInfo> updateInfos)
        {
            // Builds a new adapter for each call, bound to the ident manager and the compile
            // unit's RefID. The result is whatever Adapt returns for the given infos.
            return new AdaptXRefLocations(Net, Net.Dependency.IdentManager, Net.Dependency.CompileUnit.RefID).Adapt(updateInfos);
        }

        public bool IsAlarmType(TypeClass type)
        {
            // Resolves the parser utilities through the DLC resolver on every call; nothing is
            // cached.
            return Net.Dependency.WorkingContext.DlcResolver.Get<IParserUtilitiesInternal>().IsAlarmType(type);
        }

        public IIdentXRefLocationUpdateForSymbolPathRequested GetNewIdentXRefLocationUpdateForSymbolPathRequested(IInstruction instruction, IBlockInterfaceInfo calleeblockInterfaceInfo)
        {
            return Net.Dependency.BlockLogicExtractionInterface.CreateIIdentXRefLocationUpdateForSymbolPathRequested(Net.Dependency.CompileUnit, instruction, calleeblockInterfaceInfo);
        }

        public IClientLocationContentCheck GetNewFLDLocationContentCheckInstance()
        {
           // Builds a new check for each call from the net, its parent, its ident manager and the
           // compile unit RefID.
           return new FLDLocationContentCheck(Net, Net.Dependency.Parent, Net.Dependency.IdentManager, Net.Dependency.CompileUnit.RefID);
        }

        int IUIdProvider.GetUId()
        {
            // Uses the same NextUID source as the builder helper when it creates an instruction
            // part without a given UID.
            return Net.NextUID();
        }

    }
}
