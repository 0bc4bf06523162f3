using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common.ConnectionRules;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    /// <summary>
    /// Defines all connection rules that are relevant for KOP and FUP in Failsafe, i.e. all non
    /// failsafe connection rules are ignored.
    /// </summary>
    internal abstract class FailsafeConnectionRulesBase
        : AbstractDlc, IConnectionRulesInitialization, IConnectionRules
    {
        /// <summary>
        /// The inner rule set that every query is forwarded to first; it is set in Init and must be
        /// set before any query.
        /// </summary>
        private IConnectionRules m_SplRules;

        /// <summary>
        /// An empty set when the CPU is not a Plus model or cannot be determined, which makes every
        /// ENO connection rejected.
        /// </summary>
        private HashSet<GateDataTypeData> m_AllowedEnoGates;

        /// <summary>
        /// Set in Init and used to look up element types and scan elements on the current network.
        /// </summary>
        protected IFLGLogic m_FlgLogic;

        /// <summary>
        /// Set by the FBD or LAD subclass constructor and used to pick the position checker.
        /// </summary>
        protected ProgrammingLanguage m_Language;

        /// <summary>
        /// Hook method which is can be overridden by subclasses to implement
        /// post attach behaviour.
        /// </summary>
        protected override void OnPostAttach()
        {
            // The base attach runs first; the registrations that follow are what Init and
            // OnCanInsertTypeAtPosition resolve.
            base.OnPostAttach();
            Register<IMacroInformationService>(Dlcs.CodeGeneratorService);
            Register<IPositionCheckerFactory, PositionCheckerFactory>();
        }

        /// <summary>
        /// Returns the allowed drag operations for the given objects.
        /// </summary>
        public DragDropEffects CanBeDragSource(IFLGObject[] flgObjects)
            => m_SplRules.CanBeDragSource(flgObjects);

        /// <summary>
        /// Checks if a failsafe gate call (ENO allowed) is a valid connection for the pins.
        /// SPL ConnectionRules objects support pins connections of commands (ENO allowed) and
        /// normal gate calls within the same editor which is not allowed for Failsafe programming.
        /// </summary>
        /// <param name="sourcePin"> Drag source </param>
        /// <param name="destinationObject"> Drag target </param>
        public bool CanConnect(IFLGPin sourcePin, IFLGObject destinationObject)
        {
            // The failsafe checks can only narrow the inner result and never allow what the inner
            // rules refuse.
            bool result = m_SplRules.CanConnect(sourcePin, destinationObject);
            if (result)
            {
                result = OnCanConnect(sourcePin, destinationObject);
            }
            return result;
        }

        /// <summary>
        /// Tests WHICH TO BE INSERTED element is allowed to be inserted at the given position.
        /// For operation failsafe allowed, i.e. for DIV + it is necessary to test if + is not on the line.
        /// </summary>
        /// <param name="insertionPosition">Position to test</param>
        /// <param name="considerElementSet">Information, if elements in selection are respected</param>
        /// <param name="typeToInsert">Type be inserted</param>
        /// <param name="isWireHighlighter">Is insertion mode wire highlighter</param>
        public bool CanInsertTypeAtPosition(IFLGObject insertionPosition, bool considerElementSet, int typeToInsert, bool isWireHighlighter = false)
        {
            // This is the same narrowing as in CanConnect: failsafe checks run only after the
            // inner rules have allowed the insertion.
            bool result = m_SplRules.CanInsertTypeAtPosition(insertionPosition, considerElementSet, typeToInsert, isWireHighlighter);
            if (result)
            {
                result = OnCanInsertTypeAtPosition(insertionPosition, typeToInsert);
            }
            return result;
        }


        /// <summary>
        /// Tests WHICH TO BE INSERTED element is allowed to be inserted at the given position.
        /// For operation failsafe allowed, i.e. for DIV + it is necessary to test if + is not on the line.
        /// </summary>
        /// <param name="insertionPosition">Position to test</param>
        /// <param name="typeToInsert">Type be inserted</param>
        /// <param name="isWireHighlighter">Is insertion mode wire highlighter</param>
        public bool CanInsertTypeAtPosition(IFLGObject insertionPosition, int typeToInsert, bool isWireHighlighter = false)
        {
            // Same behaviour as the overload above, without passing considerElementSet to the
            // inner rules.
            bool result = m_SplRules.CanInsertTypeAtPosition(insertionPosition, typeToInsert, isWireHighlighter);
            if (result)
            {
                result = OnCanInsertTypeAtPosition(insertionPosition, typeToInsert);
            }
            return result;
        }

        /// <summary>
        /// Return false, if the connection targeted be the given pin could
        /// not be removed in the current network state.
        /// </summary>
        /// <param name="pin">Pin end of the connection to test</param>
        public bool CanRemoveConnection(IFLGPin pin) => m_SplRules.CanRemoveConnection(pin);

        /// <summary>
        /// Check if element tobeReplaced can be replaced by an element of type elementInfo.
        /// </summary>
        /// <param name="tobeReplaced"> Element to be replaced </param>
        /// <param name="elementInfo"> Type of element that should be added </param>
        public bool CanReplaceObject(IFLGObject tobeReplaced, IFLGElementTypeInfo elementInfo)
            => m_SplRules.CanReplaceObject(tobeReplaced, elementInfo);

        /// <summary>
        /// Retrieve the pins which are connectable to sourcepin from the given pins and retrieve
        /// a subset of those pins which an eligible for focus.
        /// </summary>
        /// <param name="sourcePin">Pin which wants to connect to another element</param>
        /// <param name="pinsToCheck">Pins to check</param>
        public IFLGPin[] CheckPinsForConnectionClose(
            IFLGPin sourcePin,
            IFLGPin[] pinsToCheck)
            => m_SplRules.CheckPinsForConnectionClose(sourcePin, pinsToCheck);

        /// <summary>
        /// Check all pins if they can be connect to a new element of the given type
        /// </summary>
        public IFLGPin[] CheckPinsForInsertionOfType(string typeToInsert, IFLGPin[] pinsToCheck)
            => m_SplRules.CheckPinsForInsertionOfType(typeToInsert, pinsToCheck);

        /// <summary>
        /// Allows to check (and change) the start and end elements for a connection. Implementor should
        /// evaluate if the connection is allowed and return false in doing so.
        /// </summary>
        /// <param name="start">Connection start</param>
        /// <param name="end">Connection end</param>
        public virtual bool CorrectConnectionEndpoints(ref IFLGObject start, ref IFLGObject end)
            => m_SplRules.CorrectConnectionEndpoints(ref start, ref end);

        /// <summary>
        /// Evaluates a list of elements and determines the most critical type
        /// The type with the most critical restrictions
        /// If the most critical type can not be determined ElementType.None is returned
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public int GetMostCriticalElementType(IList<IFLGObject> elements)
            => m_SplRules.GetMostCriticalElementType(elements);

        /// <summary>
        /// Calculate all allowed connections for a given pin.
        /// </summary>
        /// <param name="sourcePin">Pin which wants to connect to another element</param>
        public IFLGPin[] GetPossibleClosePoints(IFLGPin sourcePin)
            => m_SplRules.GetPossibleClosePoints(sourcePin);

        /// <summary>
        /// Returns true, if the given element type has any restrictions.
        /// The UIEditorHost can then evaluate the type and determine the most critical type.
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public bool IsCriticalElementType(int typeId)
            => m_SplRules.IsCriticalElementType(typeId);

        /// <summary>
        /// Checks if a connection is bypassable.
        /// Start and search must be on the same line in the network. If this is the case
        /// 1 is returned if search is located directly behind start
        /// -1 is returned if search is located directly before start
        /// 2 is returned if search is located somewhere behind start
        /// -2 is returned if search is located somewhere before start
        /// 0 is returned (and a break could be made) if search is not located on the same line
        /// 3 if start and search are the same element
        /// </summary>
        /// <param name="start">Element to check for (start of connection)</param>
        /// <param name="search">Element to look for</param>
        /// <returns>See above</returns>
        public int IsElementOnLine(IFLGObject start, IFLGObject search)
            => m_SplRules.IsElementOnLine(start, search);

        /// <summary>
        /// Tests if the connection to the end of the line could be created.
        /// Invocation of this method happens AFTER creation via: ICommandProcessor.CreateConnection(from, Neutral).ExecuteAsync(0)
        /// and validation layout with m_ncLogic.ApplyLayoutChanges.
        /// Use iPin.SetPlug() for "fix" fault connection store or to remove invalid connection.
        /// </summary>
        public bool IsValidEndOfRung(IFLGPin pin)
            => m_SplRules.IsValidEndOfRung(pin);

        /// <summary>
        /// Reflects the language set by the subclass constructor.
        /// </summary>
        public ProgrammingLanguage Language => m_Language;

        /// <summary>
        /// Must be called before any IConnectionRules member, because they all dereference
        /// m_SplRules.
        /// </summary>
        public void Init(
            IConnectionRules innerConnectionRules, IFLGLogic flgLogic)
        {
            m_SplRules = innerConnectionRules;
            m_FlgLogic = flgLogic;

            // A Plus CPU is the only case where ENO is allowed, for the gates that the code
            // generator reports as ENO-enabled macros.
            if (TryGetCpu(flgLogic, out IProgrammableDevice cpu)
                && cpu.TypeInformation.IsPlus)
            {
                m_AllowedEnoGates = Resolve<IMacroInformationService>().GetEnoEnabledMacros();
            }
            else
            {
                m_AllowedEnoGates = new HashSet<GateDataTypeData>();
            }
        }

        public void UpdateReadOnly(bool newvalue)
        { /* nothing to do*/ }

        /// <summary>
        /// Checks if the given destinationObject is allowed to connect to the given sourcePin in the failsafe scenario
        /// In failsafe a command (ENO allowed) is a valid connection for the pins.
        /// SPL ConnectionRules objects support pins connections of commands (ENO allowed) and
        /// normal gate calls within the same editor which is not allowed for Failsafe programming.
        /// </summary>
        /// <param name="sourcePin"> Drag source </param>
        /// <param name="destinationObject"> Drag target </param>
        private bool OnCanConnect(IFLGPin sourcePin, IFLGObject destinationObject)
        {
            // Both pins are checked; a rejected pin at either end blocks the connection.
            bool result = true;

            if (FailsafeIdentifier.IsEnOrUnallowedEno(sourcePin, m_AllowedEnoGates))
            {
                result = false;
            }
            else if (destinationObject is IFLGPin destPin && FailsafeIdentifier.IsEnOrUnallowedEno(destPin, m_AllowedEnoGates))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Tests WHICH TO BE INSERTED element is allowed to be inserted at the given position.
        /// For operation failsafe allowed, i.e. for DIV + it is necessary to test if + is not on the line.
        /// </summary>
        /// <param name="insertionPosition">Position to test</param>
        /// <param name="typeToInsert">Type be inserted</param>
        private bool OnCanInsertTypeAtPosition(IFLGObject insertionPosition, int typeToInsert)
        {
            bool result = true;

            // Assumes the logic object provides an IFLGElementTypeInfoProvider; if it does not,
            // GetService returns null and this throws.
            IFLGElementTypeInfo typeInfo = ((IFLGElementTypeInfoProvider)((IServiceProvider)m_FlgLogic).GetService(typeof(IFLGElementTypeInfoProvider))).GetElementTypeInfoByTypeId(typeToInsert);
            // An unknown type id is allowed, leaving the decision to the inner rules.
            if (typeInfo != null)
            {
                // Special handling of jump and label
                // JMP and LABEL may only be used once
                if (typeInfo.BaseTypeId == BaseType.BT_JUMPLABEL)
                {
                    // Jump/label insertion is refused if any jump or label already exists on the
                    // network.
                    if (IsTypeOnLine(BaseType.BT_JUMP) || IsTypeOnLine(BaseType.BT_LABEL))
                    {
                        result = false;
                    }
                }
                else
                {
                    // All other types go to the language-specific checker together with the
                    // allowed ENO gates.
                    result = Resolve<IPositionCheckerFactory>().Create(m_Language).CanInsertInstructionToNetworkAtPosition(insertionPosition, typeInfo, m_AllowedEnoGates);
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if a certain type is present on the line.
        /// </summary>
        /// <param name="queriedType">Basetype to be queried</param>
        /// <returns>True, if the searched Basetype was found</returns>
        private bool IsTypeOnLine(BaseType queriedType)
        {
            bool result = false;

            // Scans every element of the logic, not only the ones on the insertion line, and stops
            // at the first match.
            foreach (IFLGElement element in m_FlgLogic.GetElements())
            {
                if (element.BaseTypeId == queriedType)
                {
                    // Matching type found ; break
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Tests if the FOM cpu can be extracted from the given IFLGLogic object.
        /// </summary>
        /// <returns>True, if the information was extracted successfully</returns>
        private bool TryGetCpu(IFLGLogic logic, out IProgrammableDevice cpu)
        {
            cpu = null;

            // If the logic or its data tag is of an unexpected type, the CPU counts as not found,
            // without throwing.
            ICompileUnit flgObject = (logic as IIdentification)?.DataTag as ICompileUnit;
            if (flgObject?.CoreObject?.GetTarget() is null)
            {
                return false;
            }

            // Assumes the target can be turned into an IProgrammableDevice once it is known to be
            // non-null.
            cpu = FailsafeObjectFactory.Create<IProgrammableDevice>(flgObject.CoreObject.GetTarget());
            return true;
        }
    }
}
