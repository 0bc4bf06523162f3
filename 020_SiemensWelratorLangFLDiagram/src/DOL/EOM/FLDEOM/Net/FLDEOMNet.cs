using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Dep;
using static Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.FLDFromEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Dep;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.FLDToEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Dlc;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Repair.XRef;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface.IO;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Processing.DoHierarchyTest;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Processing.DoRenumberUIds;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Processing.DoConnectIO;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds;
using Siemens.Welrator.Lang.FLDiagram.DOL.Transformations.FLD.OpenbranchAsFirstOutputOfTABInFBD;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.CalcEquation;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD;
using Siemens.Automation.Basics;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using XmlStrings = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net
{
	/// <summary>
	/// Structure to convert between a IU FLDNet and a EOM FLDNet.
	/// </summary>
	internal class FLDEOMNet : IFLDEOMNet
	{
		#region Members

		private ICompileUnit m_CompileUnit;

		private IFLDNet m_FLDNet;

		private GateSupportsDisableEnoCache m_GateSupportsDisableEnoCache;

		//Material 
		private IGateSupportsAutomode m_GateSupportsAutomodeCache;

		private GateHasEnEnoConnectionsCache m_GateHasEnEnoConnectionsCache;

		/// <summary>
		/// The serialization scenario of the net.
		/// </summary>
		private const SerializationSzenario m_Szenario = SerializationSzenario.Openness;

		private IFactoryForIdentDataFLDProvider m_FactoryForIdentDataFLDProvider;

		/// <summary>
		/// fields for the return value of the methode IsFailsafeBlock. The return value is cached with this fields.
		/// </summary>
		private bool? m_IsFailsafeBlock;

		// changed according FB_0005
		/// <summary>
		/// This field caches the gate found for each user gate name.
		/// </summary>
		private IDictionary<string, IFLDGate> m_UserGateNameToGateInstance;

		#endregion

		#region ctrs

		/// <summary>
		/// Initializes a new instance of the <see cref="FLDEOMNet"/> class.
		/// </summary>
		/// <param name="compileUnit">The compile unit.</param>
		/// <exception cref="System.ArgumentNullException">compileUnit</exception>
		public FLDEOMNet(ICompileUnit compileUnit)
		{
			// The compile unit is required because the new net and the target properties are built
			// from it.
			if (compileUnit is null)
				throw new ArgumentNullException(nameof(compileUnit));

			m_CompileUnit = compileUnit;
			m_FLDNet = GetNewFLDNet();
		}

		#endregion

		#region Properties

		private ICompileUnit CompileUnit
		{
			get
			{
				return m_CompileUnit;
			}
		}
		private IFLDNet Net => m_FLDNet;

		private IFLDNetDependency Dependency => this.Net?.Dependency;

		private IErrorLogger ErrorLogger => this.Dependency?.ErrorLogger;

		private IFLDGateLib GateLib => this.Dependency?.GateLib;

		private IIdentManager IdentManager => this.Dependency?.IdentManager;

		private IFLGFeatureSet FLGFeatureSet => this.Dependency?.FLGFeatureSet;

		private IOperandTypeStringConverter OperandTypeConverter => this.Dependency?.OperandTypeConverter;

		private IBlock Parent => this.Dependency?.Parent;

		private IWorkingContext WorkingContext => this.Dependency?.WorkingContext;

		private IDlcManager DlcManager => WorkingContext?.DlcManager;

		private int CompileUnitRefId => CompileUnit?.RefID ?? 0;

		private ProgrammingLanguage CompileUnitProgrammingLanguage => CompileUnit?.ProgrammingLanguage ?? default(ProgrammingLanguage);

		private VELVOTROInfo ControllerTarget => CompileUnit?.Parent.PLC;

		/// <summary>
		/// Gets a value indicating whether this instance is on fail safe block (F-OB or F-FB [KB])
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is on fail safe block; otherwise, <c>false</c>.
		/// </value>
		private bool IsFailsafeBlock
		{
			get
			{
				// The failsafe kind is computed on first access and then cached. Parent must be
				// available at that point. Only the two failsafe block kinds tested here give
				// true.
				if (m_IsFailsafeBlock.HasValue == false)
				{
					m_IsFailsafeBlock = Parent.Kind == Blocks.DOLExternal.BlockKind.Failsafe_KnowHow_Protected_Function_Block;
					if (m_IsFailsafeBlock == false)
					{
						m_IsFailsafeBlock = Parent.Kind == Blocks.DOLExternal.BlockKind.Failsafe_Organization_Block;
					}
				}
				return m_IsFailsafeBlock.Value;
			}

		}
		#endregion

		#region  #108685#
		/// <summary>
		/// Prepares the fldnet for new EOM data.
		/// </summary>
		private void PrepareForNewDataFromEOM()
		{
			// Variables are cleared before new exchange data is read into the net.
			Net.ClearVariables();

			// #353997
			ICompilerSettings fLDCompilerSettings = Parent.GetCompilerSettings();
			// The compiler settings are rewritten and saved only when they do not pass the FLD
			// check.
			if (CompilerSettingsFLD.CheckFLDCompilerSettings(fLDCompilerSettings) == false)
			{
				CompilerSettingsFLD.SetupFLDCompilerSettings(fLDCompilerSettings);
				fLDCompilerSettings.WriteXml();
			}
		}

		#endregion

		#region Openness Helpers

		/// <summary>
		/// Gets the new fld net.
		/// </summary>
		/// <returns></returns>
		private IFLDNet GetNewFLDNet()
		{
			// The net starts with the default programming language and no further dependencies.
			return new Siemens.Welrator.Lang.FLDiagram.DOL.Net(CompileUnit, default(ProgrammingLanguage), null, null);
		}

		/// <summary>
		/// Gets the new ensure feedback context exists instance.
		/// </summary>
		/// <returns></returns>
		private Check.EnsureFeedbackContextExists GetNewEnsureFeedbackContextExistsInstance()
		{
			return new Check.EnsureFeedbackContextExists(Parent, ErrorLogger);
		}

		/// <summary>
		/// Gets the error messages logged.
		/// </summary>
		/// <returns></returns>
		private LanguageEventArgs[] GetErrorMessagesLogged()
		{
			return ErrorLogger?.ErrorMessages;
		}

		private GateSupportsDisableEnoCache GetNewGateSupportsDisabledEnoCache()
		{
			return new GateSupportsDisableEnoCache(FLGFeatureSet, GateLib, ControllerTarget, CompileUnitProgrammingLanguage);
		}

		private IGateSupportsAutomode GetGateSupportsAutomodeCache()
		{
			if (m_GateSupportsAutomodeCache == null)
			{
				m_GateSupportsAutomodeCache = new GateSupportsAutomodeCache(FLGFeatureSet, GateLib, ControllerTarget, CompileUnitProgrammingLanguage);
			}
			return m_GateSupportsAutomodeCache;
		}

		private GateHasEnEnoConnectionsCache GetNewGateHasEnEnoConnectionsCache()
		{
			// #363023#Note: here use ControllerTarget instead of the target of the CompileUnit
			return new GateHasEnEnoConnectionsCache(GateLib, ControllerTarget);
		}

		/// <summary>
		/// Gets the FLD gate by name.
		/// </summary>
		/// <param name="gateName">Name of the gate.</param>
		/// <returns></returns>
		private IFLDGate GetFLDGateByName(string gateName)
		{
			IFLDGate fldGate = null;
			// Null, empty or whitespace names return null without querying the gate library.
			if (string.IsNullOrWhiteSpace(gateName) == false)
				fldGate = GateLib.Get(gateName);
			return fldGate;
		}

		#endregion

		#region Update
		/// <summary>
		/// Updates the references on import.
		/// </summary>
		/// <returns></returns>
		private bool UpdateXRefsOnImport()
		{
			Net.NetUpdate.UpdateAllXRefLocactions();
			return true;
		}

		/// <summary>
		/// Updates the connection wiring on import.
		/// </summary>
		/// <returns></returns>
		private bool UpdateConnectionWiringOnImport()
		{
			ICheckConnectionKindResult result = CheckConnectionKind.RunCheck(Net, true);

			// A null result counts as failure, but in that case nothing is logged.
			if (result != null && result.Error)
			{
				IErrorLogger errorLogger = ErrorLogger;

				foreach (IFLDPartConnection pc in result.InvalidConnections)
				{
					// One error is logged for each invalid connection, keyed by the wire's UId.
					errorLogger.LogError(pc.Wire.UId, BlockLogicError.FLD_INVALID_CONNECTION_KIND, pc.Wire.UId.ToString(), pc.Part.UId.ToString(), pc.XMLKey);
				}
			}
			return (result != null && !result.Error);
		}

		/// <summary>
		/// Updates the Boolean OR connected with a short wire. See InKOP
		/// </summary>
		/// <returns></returns>
		private bool UpdateBooleanOrConnectedWithAShortWireInKOP()
		{
			CheckOrWireInKOPResult checkOrWireInKOPResult = CheckOrWireInKOP.RunRepair(m_FLDNet);

			// This is an error only when the list exists and holds at least one entry. Only the
			// first faulty OR is logged.
			bool isError = (checkOrWireInKOPResult?.OrsWithError == null || checkOrWireInKOPResult?.OrsWithError.Count == 0) ? false : true;

			if (isError)
			{
				ErrorLogger.LogError(checkOrWireInKOPResult.OrsWithError[0], Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.FLD_ERROR_WIRE_IS_TOO_SHORT__SHOW_HIDDEN_WIRES_TO_OPEN_BOTH_WIRE_ENDS);
			}

			return !isError;
		}


		/// <summary>
		/// Checks the tree creation.
		/// </summary>
		/// <returns></returns>
		private bool CheckTreeCreation(out IFLDTree tree, bool logErrors)
		{
			bool isPLUS = this.Parent.PLC.IsPlusPLC;
			CheckTreeCreation chkTreeCreation = new CheckTreeCreation(this.Net, true, isPLUS, (int uid, BlockLogicError messageId) =>
				{
					// When logErrors is false the check still runs but reports nothing.
					if (logErrors)
						ErrorLogger.LogError(uid, messageId);
				}
			);
			return chkTreeCreation.Check(out tree);
		}

		/// <summary>
		/// Checks the and updates Z order. see #103060
		/// </summary>
		/// <returns></returns>
		private bool CheckAndUpdateZIOrder(IFLDTree tree, bool logErrors)
		{
			bool ret = false;
			// Without a tree the Z-order check is not run and false is returned.
			if (tree != null)
			{
				IZICheckResult result = ZIOrderCheck.RunZIOrderCheck(
					new ZIOrderDependency(this.Net, tree)
					{
						FixZIOrderIfPossible = true,

						SortPartsConnectedToORWire = true,

						SortORInTABWire = false,
					});

				// Because FixZIOrderIfPossible is set, a remaining error means the order could not
				// be repaired.
				if (result.Error && logErrors)
				{
					ZIOrderCheck.LogErrors(result, ErrorLogger);
				}

				// set OK for FixZIOrderIfPossible as true
				ret = !result.Error;
			}
			return ret;
		}

		/// <summary>
		/// Updates for all IOs the CalcEquationValid attribute.
		/// </summary>
		/// <returns></returns>
		private bool UpdateCalcEquationValid()
		{
			bool ok = true;

			// Always returns true. Invalid equations are recorded in the parts' EquationValid
			// attribute instead of failing the update.
			if (this.Net?.Parts != null)
			{
				CheckCalcEquation check = null;
				foreach (IFLDPart part in this.Net.Parts.Values)
				{
					if (part.AsCalcPart != null && part.PartAttributes.SupportsEquation)
					{
						// instantiate on demand
						if (check == null)
						{
							check = new CheckCalcEquation();

							// #178685#2006021303435554 => this repair is done before the consistency check is executed, therefore calc we have to calc the IO pins here.
							NetPlusCompileExtension.Calc(this.Net);
						}

						BlockLogicError errId;
						string[] additionalInformation;
						bool equationValid = check.CheckEquation(part.AsCalcPart, out errId, out additionalInformation) == true;

						// The attribute is written only when its value actually changes.
						if (part.PartAttributes.EquationValid != equationValid)
						{
							part.PartAttributes.EquationValid = equationValid;
						}
					}
				}
			}
			return ok;
		}


		/// <summary>
		/// FB_0036 Transformation: replaces an open branch that is the first output of a TAB wire in FBD.
		/// </summary>
		/// <returns></returns>
		private bool DoReplaceOpenbranchAsFirstOutputOfTABInFBD()
		{
			bool result = true;
			if (this.Net != null)
			{
				// This runs over all wires of the net. The method always returns true.
				ReplaceOpenbranchAsFirstOutputOfTABInFBD.Replace(Net.Wires.Values);
			}
			return result;
		}


		#endregion Update

		#region CompileUnitIO

		/// <summary>
		/// Gets the new serialization error feedback.
		/// </summary>
		/// <returns></returns>
		private IErrorFeedback GetNewSerializationErrorFeedback()
		{
			return new ErrorFeedback(Parent);
		}

		/// <summary>
		/// Gets the version of the XML to be written
		/// </summary>
		/// <returns></returns>
		private Version GetXmlVersionForWrite()
		{
			// #251127: it is now sure that the versions recognized by the bundle will not be chnaged anymore.
			return this.FLGFeatureSet?.GetXmlVersion() ?? XmlStrings.XmlStringsV14.Values.Version_V14;
		}
		#endregion CompileUnitIO

		#region XRef

		/// <summary>
		/// Checks the x reference.
		/// </summary>
		/// <returns></returns>
		private bool CheckXRef()
		{
			bool ret = true;
			BaseXRefCheckConfiguration config = new BaseXRefCheckConfiguration(false)
			{
				// #226086#2006080262097125
				// Now Check the Details of the xrefs
				CheckLocationDetails = true,

				// #271345 suppress feedback messages in debug mode here
				// #272545#2007030963391008
				LogFeedbackMessageInDebugMode = false
			};
			IXRefCheckResult result = FLDXRefCheckExtensionForFldNet.CheckXRefForFLDNet(this.Net, config);
			if (result == null || result.Success == false)
			{
				// A missing or unsuccessful xref result is logged once under UId 0 rather than per
				// element.
				ErrorLogger.LogError(0, BlockLogicError.BLOCKLOGIC_ERROR_INCONSISTENT_REF_DATA, null);
				ret = false;
			}
			return ret;
		}

		#endregion XRef

		#region IO

		/// <summary>
		/// Gets the name of the FLD gate name from EOM gate name.
		/// </summary>
		/// <param name="eomGateName">Name of the eom gate.</param>
		/// <returns></returns>
		private static string GetFldGateNameFromEOMGateName(string eomGateName)
		{
			// Maps exchange gate names to gate library names. For example, the Scale constant maps
			// to an empty string, which GetFLDGateByName turns into no gate, and Scale_X maps to
			// the Scale constant. The comparison ignores case.
			string result;
			if (string.Equals(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Constants.Scale, eomGateName, StringComparison.InvariantCultureIgnoreCase))
			{
				result = string.Empty;
			}
			else if (string.Equals(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Constants.Scale_X, eomGateName, StringComparison.InvariantCultureIgnoreCase))
			{
				result = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Constants.Scale;
			}
			else if (string.Equals("?=", eomGateName, StringComparison.InvariantCultureIgnoreCase))
			{// for old versions
				result = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartAssignmentAttemptToSymbol.Constants.m_AssignmentAttempt;
			}
			else if (string.Equals(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartAssignmentAttemptToSymbol.Constants.m_AssignmentAttempt, eomGateName, StringComparison.InvariantCultureIgnoreCase))
			{// the gate with the symbol name 
				result = string.Empty;
			}
			else
			{
				result = eomGateName;
			}
			return result;
		}

		/// <summary>
		/// Gets the factory for ident.
		/// </summary>
		/// <returns></returns>
		private IFactoryForIdentDataEOMProvider GetFactoryForIdentDataEOMProvider()
		{
			return (IFactoryForIdentDataEOMProvider)LoadByDlcId(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc);
		}

		/// <summary>
		/// All DLC loading for this class goes through the working context's DLC manager.
		/// </summary>
		private TDlc LoadByDlcId<TDlc>(DlcId<TDlc> dlcId)
		{
			return DlcManager.LoadByDlcId(dlcId, false);
		}

		/// <summary>
		/// Get the gate if only the contained "PART" are used.
		/// </summary>
		/// <param name="gateName">The name of the gate.</param>
		/// <returns>Gate if the gate will contain only parts.</returns>
		private IFLDGate GetGateOfPartsOnly(string gateName)
		{
			// Create the cache if neccessary.
			if (m_UserGateNameToGateInstance == null)
			{
				m_UserGateNameToGateInstance = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, IFLDGate>(StringComparer.InvariantCultureIgnoreCase);
			}

			// #FB_0005: Check for forbidden instructions of failsafe blocks
			if (IsFailsafeBlock)
			{
				// In failsafe blocks SHL and SHR are cached as null and null is returned, so they
				// behave as gates that are not available.
				if (string.Equals(gateName, "SHL", StringComparison.InvariantCultureIgnoreCase) || string.Equals(gateName, "SHR", StringComparison.InvariantCultureIgnoreCase))
				{
					if (!m_UserGateNameToGateInstance.ContainsKey(gateName))
					{
						m_UserGateNameToGateInstance.Add(gateName, null);
					}
					return null;
				}
			}


			IFLDGate result = GetFLDGateByName(GetFldGateNameFromEOMGateName(gateName));
			if (result != null)
			{
				// Internal gates are also reported as null, so they cannot be resolved from a user
				// gate name.
				if (result.IsInternalGate())
				{
					result = null;
				}
			}

			// Only the first result for a name is stored. Keys compare without case, so "shl" and
			// "SHL" share one entry.
			if (!m_UserGateNameToGateInstance.ContainsKey(gateName))
			{
				m_UserGateNameToGateInstance.Add(gateName, result);
			}

			return result;
		}
		#endregion IO

		/// <summary>
		/// Gets the factory for ident data, creating it on first use.
		/// </summary>
		/// <returns></returns>
		private IFactoryForIdentDataFLDProvider GetFactoryForIdentData()
		{
			// The provider is created on first use and then reused for both the read and the write
			// direction.
			if (m_FactoryForIdentDataFLDProvider == null)
			{
				m_FactoryForIdentDataFLDProvider = new FactoryForIdentDataFLDProvider(GetFactoryForIdentDataEOMProvider(), IdentManager);
			}
			return m_FactoryForIdentDataFLDProvider;
		}

		/// <summary>
		/// Determines whether the net holds nothing but an unconnected or open-branched powerline.
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty()
		{
			IFLDNet net = this.Net;
			// A net is empty only when it has no parts and no references, and it has either no
			// wire, or a single powerline wire with no connection or with exactly one connection
			// that is an open branch. For example, one powerline wire with two connections is not
			// empty.
			if (net.Parts.Count > 0 || net.References.Count > 0 || net.Wires.Count > 1)
				return false;

			if (net.Wires.Count == 0)
				return true;

			IFLDWire wire = net.Wires.Values[0];
			if (!wire.Powerline)
				return false;

			int connectionCount = wire.AccessHelper.ConnectionCount;
			if (connectionCount == 0)
				return true;
			if (connectionCount > 1)
				return false;

			// With exactly one connection the result depends only on whether that connection is an
			// open branch.
			return (wire.Connections[0] as IFLDPartConnection).IsOpenBranch;
		}

		public IWriteXmlToCompileUnitResult TryWriteXmlToCompileUnit()
		{
			bool ret = true;
			LanguageEventArgs[] errorMessages = null;

			// Note that this functions order is important. Each individual update depends on a prior one. Do not reorder.
			ret = ret && UpdateLiteralConstant(out errorMessages);
			ret = ret && UpdateOnImport(out errorMessages);
			ret = ret && ConsistencyCheck(out errorMessages);

			// The XML is written only when the literal update, the import updates and the
			// consistency check have all succeeded.
			ret = ret && Net.Serialization.TryWriteXmlToCompileUnit(null).Success;

			return new WriteXmlToCompileUnitResult()
			{
				Success = ret,
				ErrorMessages = errorMessages ?? Array.Empty<LanguageEventArgs>()
			};
		}

		private bool UpdateOnImport(out LanguageEventArgs[] errorMessages)
		{
			using (GetNewEnsureFeedbackContextExistsInstance())
			{
				// The && chain stops at the first failing update. The tree check below is also
				// skipped then, because ret is already false.
				bool ret = UpdateXRefsOnImport()
							   && UpdateCalcEquationValid()
							   && DoReplaceOpenbranchAsFirstOutputOfTABInFBD()
							   && UpdateConnectionWiringOnImport()
							   && UpdateBooleanOrConnectedWithAShortWireInKOP();

				IFLDTree tree;
				// CheckAndUpdateZIOrder needs the tree built by CheckTreeCreation, and it only
				// runs when the tree could be created.
				ret = ret
					  && CheckTreeCreation(out tree, logErrors: true)
					  && CheckAndUpdateZIOrder(tree, logErrors: true);

				errorMessages = GetErrorMessagesLogged();
				return ret;
			}
		}

		private bool ConsistencyCheck(out LanguageEventArgs[] errorMessages)
		{
			using (GetNewEnsureFeedbackContextExistsInstance())
			{
				// The single & is deliberate: CheckXRef runs and logs its errors even when the
				// consistency check has already failed, so both sets of messages are reported.
				bool ret = Net.NetCheck.ConsistencyCheck()
						   & CheckXRef();

				errorMessages = GetErrorMessagesLogged();
				return ret;
			}
		}

		private bool UpdateLiteralConstant(out LanguageEventArgs[] errorMessages)
		{
			using (GetNewEnsureFeedbackContextExistsInstance())
			{
				bool ret = Net.NetCheck.UpdateLiteralConstant();
				errorMessages = GetErrorMessagesLogged();
				return ret;
			}
		}

		/// <summary>
		/// Tries to read the net from the XML of the compile unit.
		/// </summary>
		/// <returns>
		/// true if all reads have been successful; false otherwise.
		/// </returns>
		public bool TryReadXmlFromCompileUnit()
		{
			return Net.Serialization.TryReadXmlFromCompileUnit().Success;
		}

		/// <summary>
		/// Writes this instance to an EOM exchange.
		/// </summary>
		/// <returns></returns>
		public IExchangeFLDContentEOM WriteEOM(SWImportOptions opnsImportOptions)
		{
			PrepareForNewDataFromEOM();

			// The net is first copied into the current exchange form. The result is then wrapped
			// with the unconnected-connection check that runs after that copy.
			IExchangeFLDContentCurrent exchange = Net.Serialization.CopyTo(GetXmlVersionForWrite(), m_Szenario, out IErrorFeedback errorFeed);

			//RemoveUnconnectedNetFragments
			exchange = new FLDCheckUnconnectedConnections(
				CheckPosition.AfterDone,
				Net,
				exchange,
				errorFeed,
				m_Szenario);

			// The GDA scheme is used only when this compile unit is the first compile unit of its
			// parent block.
			bool isGdaScheme = ReferenceEquals(Parent.CompileUnits[0], this.CompileUnit);
			IFactoryForIdentDataFLDProvider factoryForIdent = GetFactoryForIdentData();

			// The gate lookups are passed as delegates, so the caches behind them are filled only
			// as the conversion asks for gates.
			IDependencyFromEOM dep = new DependencyFromEOM(errorFeed, this, IdentManager, CompileUnit, CompileUnitRefId, GateLib,
				// changed according FB_0035: Get the gate for the AUTOMODE attribute of IN/OUT variables
				GetGateSupportsAutomodeCache,
				m_Szenario,
				factoryForIdent.GetFactoryForIdents(opnsImportOptions, isGdaScheme),
				factoryForIdent.GetFactoryForIdentData(isGdaScheme),
				// changed according FB_0005: Get the gate for disallowed instructions of failsafe blocks
				GetGateOfPartsOnly,
				GateHasEnEnoConnections,
				this.Net.TargetType,
				new OperandStringToOperandSoftwareTypeEOM(OperandTypeConverter),
				new MappedUIdLogger(),
				RepairUIdsAlgoKind.RenumberUIds,
				IsFailsafeBlock,
				Net.Dependency.IdentInfo
				);

			return FLDFromEOM.Create(exchange, dep);
		}



		/// <summary>
		/// Writes to CompileUnit.
		/// </summary>
		/// <param name="eomExchange">The eom exchange.</param>
		public bool WriteFLD(IExchangeFLDContentEOM eomExchange)
		{
			#region CheckArguments

			if (eomExchange is null)
				throw new ArgumentNullException(nameof(eomExchange));

			#endregion CheckArguments


			// Pre-requisite to get the Z-Order on Write.
			if (CheckTreeCreation(out IFLDTree tree, logErrors: false) && tree != null)
			{
				CheckAndUpdateZIOrder(tree, logErrors: false);
			}

			bool isValid = true;

			IErrorFeedback errorFeed = GetNewSerializationErrorFeedback();
			// This is the same first-compile-unit test that WriteEOM uses for isGdaScheme.
			IDependencyToEOM dep = new DependencyToEOM(errorFeed, IdentManager, CompileUnit, OperandTypeConverter, m_Szenario, GateLib, GetFactoryForIdentData().GetFactoryForIdentData(Parent.CompileUnits[0] == this.CompileUnit), IsDisabledENOSupportedByGateAndTarget, GateHasEnEnoConnections, GetGateOfPartsOnly,
				// changed according FB_0035: Get the gate for AUTOMODE attribute
				GetGateSupportsAutomodeCache,
				this,
				this.Net.TargetType,
				Net.Dependency.IdentInfo
				);
			IExchangeFLDContentCurrent exchange = FLDToEOM.Create(eomExchange, dep);

			// Copying runs only while isValid is still true, and the copy result becomes the
			// return value.
			isValid = isValid && Net.Serialization.CopyTo(errorFeed, exchange, m_Szenario);

			return isValid;
		}

		#region Material
		/// <summary>
		/// Determine if the gate supports disabled ENO with POUType, programming langugae, PlcTarget and compatibility version.
		/// </summary>
		/// <param name="gateName">Name of the gate.</param>
		/// <returns></returns>
		private bool IsDisabledENOSupportedByGateAndTarget(string gateName)
		{
			// The cache is created on first use. Names are mapped the same way as in
			// GetGateOfPartsOnly before the lookup.
			if (m_GateSupportsDisableEnoCache == null)
			{
				m_GateSupportsDisableEnoCache = GetNewGateSupportsDisabledEnoCache();
			}
			return m_GateSupportsDisableEnoCache.IsDisabledENOSupportedByGateAndTarget(GetFldGateNameFromEOMGateName(gateName));
		}

		/// <summary>
		/// Determine if the gate has ENO and EN connections with compatibility version.
		/// </summary>
		/// <param name="gateName">Name of the gate.</param>
		/// <returns></returns>
		private bool GateHasEnEnoConnections(string gateName)
		{
			// The cache is built with the controller target, so its answers follow the PLC of the
			// block rather than the compile unit.
			if (m_GateHasEnEnoConnectionsCache == null)
			{
				// #363023#Note: here use ControllerTarget instead of the target of the CompileUnit
				m_GateHasEnEnoConnectionsCache = GetNewGateHasEnEnoConnectionsCache();
			}
			return m_GateHasEnEnoConnectionsCache.GateHasEnEnoConnections(GetFldGateNameFromEOMGateName(gateName));
		}

		#endregion Material
	}


	#region GateHasEnEnoConnectionsCache.cs
	/// <summary>
	/// Cache of gate has enable input and disable output or not. This class is mainly used for GDA conversion.
	/// </summary>
	internal class GateHasEnEnoConnectionsCache
	{
		private readonly Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDGateLib m_GateLib;
		private readonly TargetType m_TargetType;

		/// <summary>
		/// Initializes a new instance of the <see cref="GateHasEnEnoConnectionsCache"/> class.
		/// </summary>
		/// <param name="gateLib">The gate lib.</param>
		/// <param name="target">The target.</param>
		public GateHasEnEnoConnectionsCache(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDGateLib gateLib, Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo target)
		{
			if (gateLib == null)
				throw new ArgumentNullException(nameof(gateLib));

			if (target == null)
				throw new ArgumentNullException(nameof(target));

			this.m_GateLib = gateLib;
			// The target type is fixed at construction, so the cached answers are valid only for
			// that target.
			this.m_TargetType = target.IsPlusPLC ? TargetType.PLUS : TargetType.NOT_PLUS;
		}

		/// <summary>
		///  0005929: [#]FBD: add "EN"/"ENO" option to boxes that don't officially support one: Gates that belongs to a block published before Step7 V5.5 service pack 2.
		/// </summary>
		private IDictionary<string, bool> m_GateHasEnEnoConnection;

		/// <summary>
		/// Gets or creates the dictionary of gates having EN/ENO connections.
		/// </summary>
		/// <returns></returns>
		private IDictionary<string, bool> GetOrCreateGateHasEnEnoConnectionDict()
		{
			if (m_GateHasEnEnoConnection == null)
			{
				m_GateHasEnEnoConnection = new Dictionary<string, bool>();
			}
			return m_GateHasEnEnoConnection;
		}
		
		/// <summary>
		/// Gets the type of the target.
		/// </summary>
		/// <returns></returns>
		private TargetType GetTargetType()
		{
			return this.m_TargetType;
		}

		/// <summary>
		/// Determine if the gate has ENO and EN connections.
		/// </summary>
		/// <param name="gateName">Name of the gate.</param>
		/// <returns></returns>
		public bool GateHasEnEnoConnections(string gateName)
		{
			bool result = false;
			// #391396
			IDictionary<string, bool> dictCache = GetOrCreateGateHasEnEnoConnectionDict();
			// Null or whitespace names return false and are not cached. Lookups use lower-case
			// keys, so names that differ only in case share one entry.
			if (string.IsNullOrWhiteSpace(gateName) == false && dictCache.TryGetValue(gateName.ToLowerInvariant(), out result) == false)
			{
				IFLDGate l_gate = m_GateLib.Get(gateName);
				if (l_gate != null)
				{
					TargetType targetType = GetTargetType();
					// A gate is counted only if its pins for this target include both EN and ENO.
					Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> pins = l_gate.Family.GetPins(targetType);
					result = pins != null
						&& pins.ContainsKey(Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(PinNames.EN))
						&& pins.ContainsKey(Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.Get(PinNames.ENO));
				}
				// Unknown gates are cached as false too, so the gate library is asked only once
				// per name.
				dictCache.Add(gateName.ToLowerInvariant(), result);
			}
			return result;
		}
	}
	#endregion GateHasEnEnoConnectionsCache.cs
}
