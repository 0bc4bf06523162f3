using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SearchHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IFLDNetCheck=Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNetCheck;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
   /// <summary>
   /// Prüfung einer LAD/FBD/Funktionsbaustein-Netzwerks auf &quot;FATALE&quot; Fehler,
   /// die eine Generierung von AWL-Quellcode oder Code verhindern wuerden.
   /// </summary>

   internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes, IForPossiblePinTypeBase
   {
      #region Constant
      /// <summary>
      /// Named flags make the boolean arguments readable at call sites. Each NO_ variant is simply
      /// the negation of its CHECK_ constant.
      /// </summary>
      private const bool CHECK_WIRE_CONNECTED = true;
      private const bool NO_CHECK_WIRE_CONNECTED = !CHECK_WIRE_CONNECTED;
      private const bool CHECK_WIRE_OPENBRANCH = true;
      private const bool NO_CHECK_WIRE_OPENBRANCH = !CHECK_WIRE_OPENBRANCH;
      private const bool CHECK_GATE_NOT_ON_POWERLINE = true;
      private const bool NO_CHECK_GATE_NOT_ON_POWERLINE = !CHECK_GATE_NOT_ON_POWERLINE;
      #endregion
      #region members
      private bool m_IecTypecheckInFLG;
      private readonly IIdentManager m_IdentManager;
      private string m_LanguageString;
      private readonly IFLDNetSyntaxCheckAndParserContainer m_SyntaxCheckerAndParserContainer;

      #endregion

      #region properties

      private bool m_FullLRealSupport;
      private bool m_IsPlusTarget;
      protected override bool IsPlusTarget
      {
         get
         {
            return m_IsPlusTarget;
         }
      }

      protected override IIdentManager IdentManager
      {
         get
         {
            return m_IdentManager;
         }
      }
      private List<string> m_TypesOnTarget = new List<string>();
      /// <summary>
      /// 32 is the starting limit on operands for a JL jump list.
      /// </summary>
      private int m_MaxOperandForJL = 32;
      private IFLDNet Net
      {
         get;
      }
      protected override IWorkingContext WorkingContext
      {
         get
         {
            // Without a parent there is no working context, and null is returned.
            return Parent?.GetWorkingContext();
         }
      }

      protected override ISyntaxCheckInternal SyntaxChecker
      {
         get
         {
            return m_SyntaxCheckerAndParserContainer.SyntaxCheck;
         }
      }

      protected override TargetType TargetType
      {
         get
         {
            return Net.TargetType;
         }
      }

      protected override IFeedbackContext FeedbackContext
      {
         get
         {
            // Null is returned when either the error-logger wrapper or its logger is missing.
            return this.NetCheckErrorLogger?.ErrorLogger?.FeedbackContext;
         }
      }

      protected override bool IsFLG
      {
         get
         {
            // This checker always reports itself as not FLG.
            return false;
         }
      }

      protected override IIdentInfo IdentInfo
      {
         get
         {
            return Net.Dependency.IdentInfo;
         }
      }

      protected override IBlockLogicExtractionInterface BlockLogicExtractionInterface
      {
         get
         {
            return Net.Dependency.BlockLogicExtractionInterface;
         }
      }

      #endregion

      #region construction / destruction

      /// <summary>
       /// factory method which holds back creation of an instance.
       /// </summary>
      public static IFLDNetCheck Create(IIdentManager identManager, ICompileUnit compileUnit, IFLDNet net, IErrorLogger errorLogger, IFLDNetSyntaxCheckAndParserContainer syntaxCheckerAndParserContainer)
      {
         // Init runs only after the constructor has finished, so it sees every member already
         // assigned; callers get an instance only through this factory.
         var netCheck = new FldNetCheck(identManager, compileUnit, net, errorLogger, syntaxCheckerAndParserContainer);
         netCheck.Init();
         return netCheck;
      }

      private FldNetCheck(IIdentManager identManager, ICompileUnit compileUnit, IFLDNet net, IErrorLogger errorLogger, IFLDNetSyntaxCheckAndParserContainer syntaxCheckerAndParserContainer)
          : base(errorLogger, compileUnit, net.ConvertToLanguage != default)
      {
         if (compileUnit == null)
         {
            throw new ArgumentNullException("compileUnit");
         }

         if (errorLogger == null)
         {
            throw new ArgumentNullException("errorLogger");
         }

         m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");

         Net = net ?? throw new ArgumentNullException("net");

         m_SyntaxCheckerAndParserContainer = syntaxCheckerAndParserContainer ?? throw new ArgumentNullException("syntaxCheckerAndParserContainer");
      }

      /// <summary>
      /// This instance carries no net, ident manager or parser container. Only members that need
      /// none of them can be used on it.
      /// </summary>
      private FldNetCheck(ICompileUnit compileUnit, IErrorLogger errorLogger)
         : base(errorLogger, compileUnit, false)
      {
         if (errorLogger == null)
         {
            throw new ArgumentNullException("errorLogger");
         }
         m_IdentManager = null;
         Net = null;
         m_LanguageString = null;
         m_SyntaxCheckerAndParserContainer = null;
      }
      #endregion

      #region Public Methods
      /// <summary>
       /// Checks a branch for operands of sequence relevant functions.
       /// An error will be detected if one of these operands is affected, because the branch must no longer be compiled.
       /// </summary>
       /// <param name="reference">the affected reference</param>
       /// <param name="component">the affected part</param>
       /// <param name="pin">the affected pin</param>
       /// <param name="connectionUId">the affected connection</param>
       /// <returns>true if affected reference was not offending (anymore)</returns>
      bool IFLDNetCheck.CheckOperandForCallUpdate(IFLDReference reference, IFLDPart component, IFLDPinInstance pin, IFLDPartConnectionInternalUId connectionUId)
      {
         // No error at alarm idents
         if (reference is { Ident: IAlarm })
         {
            // Alarm idents are always accepted, whatever the reference, part or pin.
            return true;
         }
         return CheckOperand(reference, component, pin, connectionUId);
      }

      internal static IFLDNetCheck CreateInstanceForAWLCheck(ICompileUnit compileUnit, IErrorLogger errorLogger)
      {
         var netCheck = new FldNetCheck(compileUnit, errorLogger);
         netCheck.Init();
         return netCheck;
      }

      /// <summary>
       /// Overall examination from &quot;FATALEN&quot; mistakes
       /// </summary>
       /// <returns>true if there was no fatal error; false if there was at least one fatal error</returns>
      public bool HardCheck()
      {
         // The IEC type-check mode is forced on for this one pass and then set back, so later
         // calls to Check run in the caller's mode.
         bool previousMode = m_IecTypecheckInFLG;
         m_IecTypecheckInFLG = true;

         bool retval = Check();

         m_IecTypecheckInFLG = previousMode;
         return retval;
      }

      /// <summary>
       /// consistency check of a FBD/LAD net
       /// </summary>
       /// <returns>true, if the net is free from &quot;NET CHECK FATAL ERROR&quot;s</returns>
      public bool ConsistencyCheck()
      {
         using (m_SyntaxCheckerAndParserContainer.Register())
         using (new EnsureFeedbackContextExists(Parent, NetCheckErrorLogger.ErrorLogger))
         {
            m_IsPlusTarget = Parent.PLC.IsPlusPLC;
            {
               if (SyntaxChecker == null)
               {
                  // Raise internally exception
                  new NetException("The SyntaxCheck was not loaded.");
               }

               SyntaxChecker.IecTypecheckInFLG = m_IecTypecheckInFLG;

               // An empty net passes without running any other check.
               if (Net.Parts.Values.Length == 0)
               {
                  return true;
               }

               // Only plus targets need flags and sizes here. Check, by contrast, always calls
               // Calc on a non-empty net.
               if (IsPlusTarget == true)
               {
                  // Set flags and sizes of lad/fbd/brivobex object.
                  Net.Calc();
               }

               // 1. Rough test - mandatory parts are present ?
               CheckForEncapsulatedPowerFlow();

               // 2. Are at all parts ?jump labels, jumps, fc/fb calls checked
               CheckPartProperty();

               // 3. Check consistency of parts
               CheckConsistencyParts();

               CheckConstantIndexIdents();

               // 4. Check existence and uniqueness of label and jump ids
               CheckLabelInNet(true);

               // 5a. Check power line
               bool powerlineChecked = CheckPowerline();
               // 5b. floating comment
               CheckFloatingComment();

               // 6. check negated connections
               GetCheckNegatedConnections().CheckAllNegatedConnections();

               bool openbranchChecked = false;

               switch (Net.Language)
               {
                  // Language-based checks (LAD)
                  case ProgrammingLanguage.LAD:
                  case ProgrammingLanguage.F_LAD:
                  case ProgrammingLanguage.LAD_IEC:
                  case ProgrammingLanguage.LAD_GRAPH:
                     // 7. Heuristics: A call should have a call.
                     CheckForTargetParts();

                     // Topology tests:

                     // 8. Branch without coil
                     CheckMidlineCoil();

                     // 9. Check wire connections for openbranch condition
                     openbranchChecked = !CheckWireForOpenbranch(Net.Language);

                     // 10. Connection check
                     CheckBoolConnection(CHECK_WIRE_CONNECTED);

                     // 11. Isolated connections in a network are corrupted connections
                     CheckDesignedWire(BlockLogicError.DESIGNED_WIRE_PART_OF_NETWISH);

                     // 12. no gate A in a net => compiler can handle it, but its not possible to edit one.
                     CheckNoGateExists(GateTypeInternal.A, BlockLogicError.NO_GATE_NOT_SUPPORTED, m_LanguageString);

                     // 13. no gate X in a net => compiler can handle it, but its not possible to edit one.
                     CheckNoGateExists(GateTypeInternal.X, BlockLogicError.XOR_NOT_SUPPORTED, m_LanguageString);

                     // 14.+15. Jump marks, jump targets and pnstances test
                     if (Net.Language != ProgrammingLanguage.LAD_GRAPH)
                     {
                        // Jump and bridge checks run only when both the power line and open-branch
                        // checks passed. Both operands are plain bools, so & evaluates both
                        // without side effects.
                        if (powerlineChecked & openbranchChecked)
                        {
                           CheckJumps();

                           // compiler can handle FBD-nets on the right side, but it not possible to edit them
                           CheckNoBridge(IsPlusTarget, m_LanguageString);
                        }
                     }

                     CheckPartCardinality();
                     CheckPartConsistency();
                     break;

                     // Language-based checks (FBD)
                  case ProgrammingLanguage.FBD:
                  case ProgrammingLanguage.F_FBD:
                  case ProgrammingLanguage.FBD_IEC:
                  case ProgrammingLanguage.FBD_GRAPH:
                     // 7. Heuristics: A call should have a call.
                     CheckForTargetParts();

                     // Topology tests:

                     // 8. Branch without coil
                     CheckMidlineCoil();

                     // 9. Check wire connections for openbranch condition
                     openbranchChecked = !CheckWireForOpenbranch(Net.Language);

                     // 10. Connection check
                     CheckBoolConnection(CHECK_WIRE_CONNECTED);

                     // 11. Isolated connections in a network are corrupted connections
                     CheckDesignedWire(BlockLogicError.DESIGNED_WIRE_PART_OF_NETWISH);

                     // 12. no contacts  in a net  => compiler can handle it, but its not possible to edit them.
                     CheckNoFamilyType(FamilyType.Contact, BlockLogicError.NO_CONTACT_NOT_SUPPORTED, m_LanguageString);

                     // 13. no gate NOT in a net => compiler can handle it, but its not possible to edit one.
                     CheckNoGateExists(GateTypeInternal.Not, BlockLogicError.NO_GATE_NOT_FBD_SUPPORTED, m_LanguageString);

                     // 14. Jump marks, jump targets and instances test
                     if (Net.Language != ProgrammingLanguage.FBD_GRAPH)
                     {
                        // Jump and alternative-path checks in FBD need a net without open
                        // branches. GRAPH variants never check jumps.
                        if (openbranchChecked)
                        {
                           CheckJumps();
                        }
                     }

                     if (openbranchChecked)
                     {
                        AlternativePathes();
                     }

                     CheckPartCardinality();
                     CheckPartConsistency();
                     break;

                  default:
                     // Every language reaching this switch must be listed above. Any other value
                     // aborts the check with an exception.
                     throw new NotImplementedException(string.Format("Unhandled network language: {0}", Net.Language));
               }


               // The result reflects every error present in the logger, not only those raised by
               // this method.
               return !NetCheckErrorLogger.ErrorLogContainsError();
            }
         }
      }

      public bool UpdateLiteralConstant()
      {
         int compileUnitId = CompileUnit.RefID;

         foreach (IFLDPart part in Net.Parts.Values)
         {
            foreach (IFLDPartConnection connection in part.AccessHelper.GetConnections())
            {
               // Only the first reference on a connection's wire is examined. Wires without
               // references are skipped.
               IFLDReference reference = connection?.Wire?.AccessHelper?.GetReferences().FirstOrDefault();

               if (reference != null)
               {
                  // Check if it is a constant , but not EN/ENO => EN/ENO will be typechecked by boolean conditions

                  if (IsIdentLiteralConstant(reference.Ident))
                  {
                     int identRefId = reference.Ident.RefId;

                     TypeClass expectedTypeClass = GetExpectedDatatypeFromFormalSideAndRegisterParser(part, connection, reference);
                     switch (expectedTypeClass)
                     {
                        // Pins whose expected type is unknown or void give nothing to convert to,
                        // so the constant is left untouched.
                        case TypeClass.Void:
                        case TypeClass.Unknown:
                           continue;
                     }

                     // Get data of ident
                     TypeClass identTypeClass = IdentInfo.TypeFromIdent(reference.Ident);
                     CrossRefLocation crossRefLocation = GetXRefOfIdent(identRefId, reference.UId, compileUnitId);

                     // The ident is reparsed when its type differs from the pin's expected type
                     // and the pin does not expect an alarm type, or when the ident's type is
                     // NULL. Alarm-typed pins are handled by the branch below instead.
                     if (((identTypeClass != expectedTypeClass) && (HWOperandTypeMapping.IsAlarmType(expectedTypeClass) == false)) ||
                         identTypeClass == TypeClass.NULL)
                     {
                        // Variable expected but not alarm expected
                        // Or constant expected but no alarm expected
                        // => Change ident

                        string newIdentToParse = reference.Ident.Display();
                        IInitInfo constantValue = ((IConstant)reference.Ident).ConstantValue;
                        if (constantValue != null)
                        {
                           // Change semantic of the NULL pointer.
                           if (constantValue.NullPointer ||
                               (newIdentToParse.Equals("P#0.0", StringComparison.InvariantCultureIgnoreCase) &&
                                identTypeClass != TypeClass.POINTER))
                           {
                              newIdentToParse = "NULL";
                           }
                        }

                        // The old cross-reference location is removed before parsing, so the new
                        // ident can be registered at the same location.
                        IdentManager.DeleteLocation(crossRefLocation, identRefId);

                        // The location the reference expects is preferred. The location of the old
                        // ident is used only when the reference has none.
                        IIdent newIdent = Net.ParseIdent(newIdentToParse, reference.TryGetExpectedXRefLocation() ?? crossRefLocation, expectedTypeClass);
                        if (newIdent != null)
                        {
                           reference.Ident = newIdent;
                           reference.DisplayName = newIdent.Display();
                        }
                        else
                        {
                           // The first failed parse stops the whole update. Parts and connections
                           // not yet visited stay unchanged, and the old location has already been
                           // deleted.
                           return false;
                        }
                     }
                     else if ((HWOperandTypeMapping.IsAlarmType(identTypeClass) ||
                           HWOperandTypeMapping.IsAlarmType(expectedTypeClass)) && (reference.Ident is IAlarm) == false &&
                          expectedTypeClass != TypeClass.ADDRESS)
                     {
                        RecreateAlarmIdent(part, connection, reference, identRefId, crossRefLocation);
                     }
                  }
                  else if (reference.Ident == null)
                  {
                     TypeClass expectedTypeClass = GetExpectedDatatypeFromFormalSideAndRegisterParser(part, connection, reference);

                     // reference-UId is not yet set during block editing. This is done later within StoreRedo in method FixConstAndSetConnections.
                     // Here we update only new constant references that are synchronously created during editing.

                     if (HWOperandTypeMapping.IsAlarmType(expectedTypeClass))
                     {
                        // When the reference has no expected location, a fresh one is built from
                        // the compile unit and the reference UId, with an undefined access kind
                        // and zero offsets.
                        CrossRefLocation crossRefLocation = reference.TryGetExpectedXRefLocation() ??
                           new CrossRefLocation(CrossRefAccessKind.Undefined, 0, null, compileUnitId,
                           0, reference.UId, false);

                        // -1 makes RecreateAlarmIdent skip DeleteLocation, since a reference
                        // without an ident has no location to remove.
                        RecreateAlarmIdent(part, connection, reference, -1, crossRefLocation);
                     }
                  }
               }
            }
         }
         return true;
      }

      public bool CheckAllXRefLocactions()
      {
         var checkMessagesContainer = new Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.FLDLocationContentCheck(Net, Net.Dependency.Parent, Net.Dependency.IdentManager, Net.Dependency.CompileUnit.RefID);
         checkMessagesContainer.CheckLocationDetails(false);

         // True means at least one location failed the check, either by ident or by UId. False
         // means none did.
         if (checkMessagesContainer?.CheckResultContainer?.LocationsWithErrorsIdentBased?.Count > 0)
         {
            return true;
         }

         if (checkMessagesContainer?.CheckResultContainer?.LocationsWithErrorsUIdBased?.Count > 0)
         {
            return true;
         }

         return false;
      }

      private TypeClass GetExpectedDatatypeFromFormalSideAndRegisterParser(IFLDPart part, IFLDPartConnection connection, IFLDReference reference)
      {
         // The parser container stays registered only while the expected type is resolved, and it
         // is released even if that throws.
         using (m_SyntaxCheckerAndParserContainer.Register())
         {
            return GetExpectedDatatypeFromFormalSide(part, connection, reference);
         }
      }

      private void RecreateAlarmIdent(IFLDPart part, IFLDPartConnection connection, IFLDReference reference, int identRefId, CrossRefLocation crossRefLocation)
      {
         PinDirection pinDirection = connection.Pin.Dir;
         string pinName = GetPinName(part, connection.Pin, pinDirection, out Section section);
         IDBBlock dbBlock = GetInstanceDBBlock(part);

         // Without an instance data block no alarm can be created, and the reference is left as it
         // was.
         if (dbBlock != null)
         {
            // IdentFactory ensures, that new alarm will be created
            IIdent newalarmIdent = IdentManager.IdentFactory.CreateAlarmIdent(crossRefLocation, dbBlock, pinName);

            if (newalarmIdent != null)
            {
               // The old location is deleted only after a new alarm ident exists and only for a
               // positive ref id. If creation fails, the previous ident and its location remain.
               if (identRefId > 0)
               {
                  IdentManager.DeleteLocation(crossRefLocation, identRefId);
               }

               reference.Ident = newalarmIdent;
               reference.DisplayName = newalarmIdent.Display();
            }
         }
      }

      private IDBBlock GetInstanceDBBlock(IFLDPart part)
      {
         // An LREF call takes its instance from the instruction part, and other calls from the
         // call part. Any other part, or a data block whose ident is not an IDBBlock, yields null.
         bool isRLO = part.IsLREFCall;
         IFLDReference instanceReference = null;

         if (isRLO)
         {
            instanceReference = part.AsInstructionPart.DataBlock;
         }
         else if (part.AsCallPart != null)
         {
            instanceReference = part.AsCallPart.DataBlock;
         }

         if (instanceReference?.Ident is IDBBlock instanceIdent)
         {
            return instanceIdent;
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      ///     Overall examination from &quot;FATALEN&quot; mistakes
      /// </summary>
      /// <returns>true if there was no fatal error; false if there was at least one fatal error</returns>
      public bool Check()
      {
         using (m_SyntaxCheckerAndParserContainer.Register())
         using (new EnsureFeedbackContextExists(Parent, NetCheckErrorLogger.ErrorLogger))
         {
            ChecksFlags checkFlags = CompilerSettingsFLD.GetChecksFlags(Net);

            if (SyntaxChecker == null)
            {
               // Raise internally exception
               new NetException("The SyntaxCheck was not loaded.");
            }

            SyntaxChecker.IecTypecheckInFLG = m_IecTypecheckInFLG;

            // The tree is cleared first so that no tree built before this check is used during it.
            Net.Tree = null;

            // Abbruch
            if (Net.Parts.Values.Length == 0)
            {
               #region label in empty net
               // An empty net may still carry labels, which cannot point to anything. GRAPH nets
               // log no error, but the method still returns false for them.
               if (Net.Labels.Count != 0)
               {
                  // UId 0 is reported when the first label slot is null.
                  var firstLabel = 0;
                  if (Net.Labels.Values[0] != null)
                  {
                     firstLabel = Net.Labels.Values[0].UId;
                  }

                  if (IsProgrammingLanguageGRAPH() == false)
                  {
                     NetCheckErrorLogger.GenerateError(firstLabel, BlockLogicError.LABEL_IS_NOT_CONNECTED);
                     NetCheckErrorLogger.AddLocationNavigator(CompileUnit);
                  }
                  return false;
               }
               #endregion

               return true;
            }

            // Set flags and sizes of lad/fbd/brivobex object.
            Net.Calc();

            // 2. Check the parts's uinque identifiers and types
            if ((checkFlags & ChecksFlags.ReferenceType) != 0)
            {
               CheckReferenceType();
               CheckPartProperty();
            }

            // 5. Rough test: are the required parts present?
            CheckForEncapsulatedPowerFlow();

            if ((checkFlags & ChecksFlags.WireType) != 0)
            {
               CheckWireType();
            }

            if ((checkFlags & ChecksFlags.OperandNegation) != 0)
            {
               GetCheckNegatedConnections().CheckAllNegatedConnections();
            }

            if ((checkFlags & ChecksFlags.ExistFreeBit) != 0)
            {
               CheckExistFreeBit();
            }

            if ((checkFlags & ChecksFlags.PowerLine) != 0)
            {
               CheckPowerline();
               CheckFloatingComment();
            }

            CheckNetBasedOnLanguage(checkFlags);

            NetCheckErrorLogger.AddLocationNavigator(CompileUnit);
            return !NetCheckErrorLogger.ErrorLogContainsError();
         }
      }
      #endregion
   }
}
