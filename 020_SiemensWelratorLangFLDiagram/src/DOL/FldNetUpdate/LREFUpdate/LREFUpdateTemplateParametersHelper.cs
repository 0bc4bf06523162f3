/*
 * Brings the template variables stored on an instruction part (cardinalities, operations and
 * types) into line with the template parameters its instruction declares, or only reports whether
 * that is needed. The constructor sorts the instruction's declared parameters into three
 * dictionaries keyed by name, once. UpdateTemplateParameters checks the mode, then deletes
 * variables whose names are no longer declared and after that works out a value for every declared
 * parameter. Each pass reads through the part's AccessHelper and writes through its PartBuilder
 * only when the mode's UpdateTemplateValue flag is set; otherwise it only raises UpdateRequired.
 * The results of the passes are merged with the | operator of UpdateParameterReturnState.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

using Siemens.Automation.ObjectFrame.Documents.DocumentComponents;
using Siemens.Welrator.Lang.API.ObjectAccess;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.CompilerManagement;
using Siemens.Welrator.Lang.ControlFlow;
using Siemens.Welrator.Lang.FLDiagram.ComponentServices.StaticServices.InternalAbstraction.CompilerSpecificLibElements.CompilerSpecific;
using Siemens.Welrator.Lang.FLDiagram.DOL.Document.BlockObjectGraph;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CompilerSpecifics.LocalUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentWrapper;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Pinnings;
using Siemens.Welrator.Lang.FLDiagram.DOL.StaticServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Services;
using Siemens.Welrator.Lang.Instance.DOL;
using Siemens.Welrator.Lang.LibraryElement.Interface;
using Siemens.Welrator.Lang.MLFB.Common;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.SwTarget.SwTargetInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.Interfaces;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ProcessIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    /// <summary>
    /// Helper class for the template paramters and the LREF update
    /// </summary>
    internal class LREFUpdateTemplateParametersHelper
    {
        #region fields

        /// <summary>
        /// Underlying PolymorphicPart
        /// </summary>
        private IFLDNetUpdateInstructionPart m_PolymorphicPart;

        /// <summary>
        /// Underlying Instruction
        /// </summary>
        private IInstruction m_Instruction;

        /// <summary>
        /// Type of the Compiler
        /// </summary>
        private string m_TypeOfCompiler;

        /// <summary>
        /// Infos about possible changes to the net.
        /// </summary>
        private IFLDNetUpdateNet m_Net;

        /// <summary>
        /// The update configuration.
        /// </summary>
        private ICallUpdateConfiguration m_Configuration;

        /// <summary>
        /// List of required template cardinalities.
        /// </summary>
        private IDictionary<string, TemplateParameter> m_RequiredTemplateCardinalities;

        /// <summary>
        /// List of required template operations.
        /// </summary>
        private IDictionary<string, TemplateParameter> m_RequiredTemplateOperations;

        /// <summary>
        /// List of required template types.
        /// </summary>
        private IDictionary<string, TemplateParameter> m_RequiredTemplateTypes;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of this class. 
        /// </summary>
        /// <param name="polymorphicPart">Parts which is checked.</param>
        /// <param name="net">Functions which have been called and contain the variables that should be updated.</param>
        /// <param name="configuration">Update configuration</param>
        public LREFUpdateTemplateParametersHelper(IFLDNetUpdateInstructionPart polymorphicPart, IFLDNetUpdateNet net, ICallUpdateConfiguration configuration)
        {
            // Do not allow null, net can be null
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // polymorphicPart may be null. Then Instruction and the compiler type stay null, the
            // three dictionaries stay empty, and UpdateTemplateParameters reports Error instead of
            // throwing.
            m_PolymorphicPart = polymorphicPart;
            m_Instruction = polymorphicPart == null ? null : polymorphicPart.Instruction;
            m_Net = net;
            m_TypeOfCompiler = polymorphicPart == null ? null : polymorphicPart.GetCompilerTypeOrDefault();
            m_Configuration = configuration;
            // This must run after m_Instruction is assigned, because it reads the Instruction
            // property. The dictionaries are filled only here, so later changes to the
            // instruction's TemplateParameterInfo are not seen by this instance.
            GetTemplateParameterByTemplateType(out m_RequiredTemplateCardinalities, out m_RequiredTemplateOperations, out m_RequiredTemplateTypes);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the underlying PolymorphicPart
        /// </summary>
        private IFLDNetUpdateInstructionPart PolymorphicPart
        {
            get
            {
                // The private update methods use this without a null check, so they rely on
                // UpdateTemplateParameters having ruled out a null part first.
                return m_PolymorphicPart;
            }
        }

        /// <summary>
        /// Gets the underlying Instruction
        /// </summary>
        private IInstruction Instruction
        {
            get
            {
                return m_Instruction;
            }
        }

        /// <summary>
        /// Gets the type of the compiler
        /// </summary>
        private string TypeOfCompiler
        {
            get
            {
                return m_TypeOfCompiler;
            }
        }

        /// <summary>
        /// Gets list of required template cardinalities.
        /// </summary>
        private IDictionary<string, TemplateParameter> RequiredTemplateCardinalities
        {
            get
            {
                return m_RequiredTemplateCardinalities;
            }
        }

        /// <summary>
        /// Gets list of required template operations.
        /// </summary>
        private IDictionary<string, TemplateParameter> RequiredTemplateOperations
        {
            get
            {
                return m_RequiredTemplateOperations;
            }
        }

        /// <summary>
        /// Gets list of required template types.
        /// </summary>
        private IDictionary<string, TemplateParameter> RequiredTemplateTypes
        {
            get
            {
                return m_RequiredTemplateTypes;
            }
        }

        #endregion


        #region Update

        /// <summary>
        /// Deletes obsolete template parameters and their call arguments.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState DeleteObsoleteTemplateParameters(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();

            // These are the same mode checks as in UpdateTemplateParameters. They are repeated
            // here, but this method is only reached after those checks have passed.
            if (updateMode == null)
            {
                throw new ArgumentNullException("updateMode");
            }

            if (!updateMode.Check)
            {
                throw new ArgumentException("The check flag has to be set.", "updateMode");
            }

            // Handle all parameter types  
            updateParameterState |= DeleteObsoleteTemplateParametersForOperations(updateMode);
            // The three kinds are handled independently, in the order operations, cardinalities,
            // types. A kind whose check finds nothing obsolete adds nothing to the combined state.
            updateParameterState |= DeleteObsoleteTemplateParametersForCardinalities(updateMode);
            updateParameterState |= DeleteObsoleteTemplateParametersForTypes(updateMode);

            return updateParameterState;
        }

        /// <summary>
        /// Deletes obsolete template parameters for type templates.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState DeleteObsoleteTemplateParametersForTypes(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();
            // The names are copied into an array first, so deleting variables inside the loop does
            // not change the sequence being enumerated.
            string[] typeTemplateVariableNames = PolymorphicPart.AccessHelper.GetTemplateVariableNames(TemplateType.Type).ToArray();
            foreach (string typeTemplateVariableName in typeTemplateVariableNames)
            {
                // A type variable stored on the part is obsolete when the instruction no longer
                // declares a type parameter of that name. Example: stored names T1 and T2 with
                // only T1 declared deletes T2.
                if (!RequiredTemplateTypes.ContainsKey(typeTemplateVariableName))
                {
                    updateParameterState.UpdateRequired = true;
                    // In check-only mode nothing is deleted; the method only reports that an
                    // update would be needed.
                    if (updateMode.UpdateTemplateValue)
                    {
                        PolymorphicPart.PartBuilder.DeleteTemplateVariable(TemplateType.Type, typeTemplateVariableName);
                    }
                    else
                    {
                        // Reaching this branch means the call is a pure check, which the mode
                        // validation above guarantees.
                        System.Diagnostics.Debug.Assert(updateMode.Check);
                    }
                }
            }

            return updateParameterState;
        }

        /// <summary>
        /// Deletes obsolete template parameters for cardinality templates.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState DeleteObsoleteTemplateParametersForCardinalities(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();

            // Remove obsolete cardinalities.
            string[] cardTemplateVariableNames = PolymorphicPart.AccessHelper.GetTemplateVariableNames(TemplateType.Cardinality).ToArray();
            foreach (string cardTemplateVariableName in cardTemplateVariableNames)
            {
                // An obsolete cardinality variable is deleted only after the part's parameter
                // infos have been refreshed, unlike the type and operation passes, which delete
                // directly.
                if (!RequiredTemplateCardinalities.ContainsKey(cardTemplateVariableName))
                {
                    updateParameterState.UpdateRequired = true;
                    if (updateMode.UpdateTemplateValue)
                    {
                        // Refresh the variable wrappers in PolymorphicPart
                        PolymorphicPart.GetLibraryParameterInfosAfterExpand();
                        string cardValue = null;
                        PolymorphicPart.AccessHelper.TryGetTemplateValue(TemplateType.Cardinality, cardTemplateVariableName, out cardValue);
                        PolymorphicPart.PartBuilder.DeleteTemplateVariable(TemplateType.Cardinality, cardTemplateVariableName);
                    }
                    else
                    {
                        System.Diagnostics.Debug.Assert(updateMode.Check);
                    }
                }
            }

            return updateParameterState;
        }

        /// <summary>
        /// Deletes obsolete template parameters for operation templates.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState DeleteObsoleteTemplateParametersForOperations(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();

            // Remove obsolete operations.
            string[] operTemplateVariableNames = PolymorphicPart.AccessHelper.GetTemplateVariableNames(TemplateType.Operation).ToArray();
            foreach (string operTemplateVariableName in operTemplateVariableNames)
            {
                // The rule is the same as for types: an operation variable whose name is not a
                // declared operation parameter is reported and, in update mode, removed.
                if (!RequiredTemplateOperations.ContainsKey(operTemplateVariableName))
                {
                    updateParameterState.UpdateRequired = true;
                    if (updateMode.UpdateTemplateValue)
                    {
                        PolymorphicPart.PartBuilder.DeleteTemplateVariable(TemplateType.Operation, operTemplateVariableName);
                    }
                    else
                    {
                        System.Diagnostics.Debug.Assert(updateMode.Check);
                    }
                }
            }

            return updateParameterState;
        }

        /// <summary>
        /// Updates template parameters with new values.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState UpdateTemplateParameterValues(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();
            // Values are recalculated in the order operations, types, cardinalities. Each pass
            // looks only at its own dictionary, so the order does not feed one result into
            // another.
            updateParameterState |= UpdateTemplateParameterValuesForOperations(updateMode);
            updateParameterState |= UpdateTemplateParameterValuesForTypes(updateMode);
            updateParameterState |= UpdateTemplateParameterValuesForCardinalities(updateMode);

            return updateParameterState;
        }

        /// <summary>
        /// Updates template cardinalities with new values.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState UpdateTemplateParameterValuesForCardinalities(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState parameterUpdateState = new UpdateParameterReturnState();
            // Every declared cardinality is checked, including ones that have no stored value yet;
            // a missing or blank stored value counts as null.
            foreach (TemplateParameter cardinality in RequiredTemplateCardinalities.Values)
            {
                long? currentValue = null;
                string currentValueString = null;
                if (PolymorphicPart.AccessHelper.TryGetTemplateValue(TemplateType.Cardinality, cardinality.Name, out currentValueString))
                {
                    if (!string.IsNullOrWhiteSpace(currentValueString))
                    {
                        // A stored value that is not a valid integer makes long.Parse throw, and
                        // the exception propagates out of the update.
                        currentValue = long.Parse(currentValueString);
                    }
                    else
                    {
                        currentValue = null;
                    }
                }
                else
                {
                    currentValue = null;
                }

                // The declared bounds are inclusive. The current value and the value taken from
                // the instruction are both checked against them.
                long min = cardinality.Min;
                long max = cardinality.Max;

                // This is the cardinality suggested by the instruction itself. It is used only if
                // it survives the three filters below; otherwise it becomes null and the stored or
                // minimum value decides.
                int? testCardinality = InstructionExtension.GetTemplateCardinality2(Instruction, cardinality.Name, TypeOfCompiler);
                // -1 means no value found
                if (testCardinality.HasValue && testCardinality.Value < 0)
                {
                    // Any negative result is discarded, not only -1.
                    testCardinality = null;
                }
                else if (testCardinality.HasValue && testCardinality.Value == 0 && min == 0 && (Instruction.IdentState & ProcessIdentState.ParameterSwappingOfSymbolicCall) == ProcessIdentState.ParameterSwappingOfSymbolicCall)
                {
                    // Instruction is exchanged. At this point the information of the cardinality is not valid. Possible inputs are updated later
                    testCardinality = null;
                }
                else if (testCardinality.HasValue)
                {
                    // valid range is min to max
                    if (testCardinality.Value < min || testCardinality.Value > max)
                    {
                        // Example: with min 1 and max 4, a suggested 6 is dropped, so it cannot
                        // force an out-of-range value.
                        testCardinality = null;
                    }
                }

                // If there is no usable suggestion, the fallback written value is the declared
                // minimum.
                long calculatedCardinality = min;
                bool valueIsValid = false;
                // The stored value counts as valid only when it parsed and lies within min..max
                // inclusive.
                if (currentValue != null && (currentValue >= min && currentValue <= max))
                {
                    valueIsValid = true;
                }

                if (testCardinality != null)
                {
                    calculatedCardinality = (int)testCardinality;
                }

                bool updateRequired = false;
                // Example: min 1, max 4, stored "2", suggested 3. The suggestion differs from the
                // stored value, so "3" is written. If the suggestion equals the stored value,
                // nothing is written here.
                if (testCardinality != null && testCardinality != currentValue)
                {
                    updateRequired = true;
                }
                else if (!valueIsValid)
                {
                    // Example: min 1, max 4, stored "7" and no suggestion. The stored value is
                    // invalid, so the minimum "1" is written. A missing stored value with no
                    // suggestion is handled the same way.
                    updateRequired = true;
                }

                if (updateRequired)
                {
                    parameterUpdateState.UpdateRequired = true;
                    if (updateMode.UpdateTemplateValue)
                    {
                        // The value is written as a decimal string, the same form that long.Parse
                        // reads back above.
                        PolymorphicPart.PartBuilder.SetTemplateVariable(TemplateType.Cardinality, cardinality.Name, calculatedCardinality.ToString());
                    }
                    else
                    {
                        System.Diagnostics.Debug.Assert(updateMode.Check);
                    }
                }
            }

            return parameterUpdateState;
        }

        /// <summary>
        /// Updates template types with new values.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState UpdateTemplateParameterValuesForTypes(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();
            // Every declared type parameter is checked; a missing stored type leaves
            // templateTypeValue null.
            foreach (TemplateParameter typ in RequiredTemplateTypes.Values)
            {
                ISplSwType templateTypeValue = null;
                ISplSwType splSwType;
                if (PolymorphicPart.AccessHelper.TryGetTemplateTypeValue(typ.Name, out splSwType))
                {
                    templateTypeValue = splSwType;
                }

                IList<ISplSwType> possibleTemplateParameterTypes = GetPossibleTemplateParameterTypes(typ.Name);
                // A placeholder type named "???" is created on each iteration. It serves as the
                // value written when no single candidate exists, and its TypeClass is used as a
                // marker in the filter and decision below.
                ISplSwType emptyDefaultType = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Alias, 0U, "???");
                // The filter removes candidates of TypeClass NotAType and every candidate whose
                // TypeClass equals the placeholder's, not only the placeholder itself.
                IList<ISplSwType> filteredPossibleTemplateParameterTypes = FilterOutNotUsableTypes(possibleTemplateParameterTypes, emptyDefaultType);

                // The stored type is kept if it matches a remaining candidate by TypeClass and by
                // name, ignoring case.
                bool currentTypeValueIsUsable = CheckCurrentTemplateTypeValue(templateTypeValue, filteredPossibleTemplateParameterTypes);

                // No user has defined a type.
                ISplSwType calculatedTypeValue = emptyDefaultType;
                // A value is calculated only when exactly one candidate remains; with zero or
                // several candidates the placeholder stays.
                if (filteredPossibleTemplateParameterTypes.Count == 1)
                {
                    calculatedTypeValue = filteredPossibleTemplateParameterTypes[0];
                }

                bool updateRequired = false;
                // Decision: a usable stored type is kept. A missing one is always replaced, even
                // by the placeholder. An unusable stored type is replaced only when a unique
                // candidate exists.
                if (currentTypeValueIsUsable)
                {
                    updateRequired = false;
                }
                else if (templateTypeValue == null)
                {
                    updateRequired = true;
                }
                else if (calculatedTypeValue.TypeClass != emptyDefaultType.TypeClass)
                {
                    // Because the filtered list never holds the placeholder's TypeClass, this
                    // holds exactly when a unique candidate was chosen above. Example: stored INT,
                    // candidates REAL and LREAL, gives no update.
                    updateRequired = true;
                }

                if (updateRequired)
                {
                    updateParameterState.UpdateRequired = true;
                    if (updateMode.UpdateTemplateValue)
                    {
                        // The existing variable is removed and then set again, so the stored type
                        // is replaced as a whole.
                        PolymorphicPart.PartBuilder.DeleteTemplateVariable(TemplateType.Type, typ.Name);
                        PolymorphicPart.PartBuilder.SetTemplateVariable(TemplateType.Type, typ.Name, calculatedTypeValue);
                    }
                    else
                    {
                        System.Diagnostics.Debug.Assert(updateMode.Check);
                    }
                }
            }

            return updateParameterState;
        }

        /// <summary>
        /// Checks if the current template type is part of the given list of template types.
        /// </summary>
        /// <param name="currentTypeValue">Current template type.</param>
        /// <param name="filteredPossibleTypes">List of possible template types.</param>
        /// <returns><code>True</code> if the current type value is useable (part of the list); <code>false</code> otherwise.</returns>
        private static bool CheckCurrentTemplateTypeValue(ISplSwType currentTypeValue, IList<ISplSwType> filteredPossibleTypes)
        {
            // A null current type or a null list yields false. Both TypeClass and name must match,
            // and the name comparison ignores case under the invariant culture.
            bool currentTypeValueIsUsable = false;
            if (currentTypeValue != null && filteredPossibleTypes != null)
            {
                // Is the current type allowed to be used?
                foreach (ISplSwType possibleType in filteredPossibleTypes)
                {
                    if ((currentTypeValue.TypeClass == possibleType.TypeClass) && (String.Equals(currentTypeValue.Name, possibleType.Name, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        currentTypeValueIsUsable = true;
                        break;
                    }
                }
            }

            return currentTypeValueIsUsable;
        }

        /// <summary>
        /// Remove unsafe types and an empty songle type from the list.
        /// </summary>
        /// <param name="possibleTypes">List of template types.</param>
        /// <param name="emptyDefaultType">The empty single type.</param>
        /// <returns>List of can usable types.</returns>
        private static IList<ISplSwType> FilterOutNotUsableTypes(IList<ISplSwType> possibleTypes, ISplSwType emptyDefaultType)
        {
            // A new list is always returned, empty when possibleTypes is null, so callers can use
            // Count and index it without a null check.
            List<ISplSwType> filteredList = new List<ISplSwType>();
            // Delete unsafe types out of possible types
            if (possibleTypes != null)
            {
                foreach (ISplSwType possibleType in possibleTypes)
                {
                    if (possibleType.TypeClass != TypeClass.NotAType && possibleType.TypeClass != emptyDefaultType.TypeClass)
                    {
                        filteredList.Add(possibleType);
                    }
                }
            }

            return filteredList;
        }

        /// <summary>
        /// Gets possible data types for the template type paramter with a given name.
        /// </summary>
        /// <param name="requiredTemplateTypeName">Template parameter.</param>
        /// <returns>List of possible data types.</returns>
        private IList<ISplSwType> GetPossibleTemplateParameterTypes(string requiredTemplateTypeName)
        {
            // The candidates come from the instruction's library element for the current compiler
            // type. A null result is tolerated by FilterOutNotUsableTypes.
            return Instruction.LibraryElementServices.GetTemplateParameterTypes(requiredTemplateTypeName, TypeOfCompiler);
        }

        /// <summary>
        /// Updates template operations with new values.
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns>Update information.</returns>
        private UpdateParameterReturnState UpdateTemplateParameterValuesForOperations(TemplateParameterUpdateMode updateMode)
        {
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();
            foreach (TemplateParameter oper in RequiredTemplateOperations.Values)
            {
                string templateOperationValue;
                // A missing stored operation is treated like a blank one in the checks below.
                if (!PolymorphicPart.AccessHelper.TryGetTemplateValue(TemplateType.Operation, oper.Name, out templateOperationValue))
                {
                    templateOperationValue = null;
                }

                List<string> possibleTemplateParameterOperations = Instruction.LibraryElementServices.GetTemplateOperations(oper.Name, TypeOfCompiler);
                List<string> filteredPossibleTemplateParameterOperations = new List<string>();
                if (possibleTemplateParameterOperations != null)
                {
                    foreach (string entry in possibleTemplateParameterOperations)
                    {
                        // Blank entries and the placeholder "???" (compared ignoring case) are
                        // dropped, so the placeholder can never count as a real choice.
                        if (!string.IsNullOrWhiteSpace(entry) && string.Compare(entry, "???", true, CultureInfo.InvariantCulture) != 0)
                        {
                            filteredPossibleTemplateParameterOperations.Add(entry);
                        }
                    }
                }

                bool currentOperationValueIsUsable = false;
                // The stored operation is usable only if it is non-blank and equals a remaining
                // candidate, ignoring case.
                if (!string.IsNullOrWhiteSpace(templateOperationValue) && filteredPossibleTemplateParameterOperations != null)
                {
                    // Is the current operation allowed to be used?
                    foreach (string possibleTemplateParameterOperation in filteredPossibleTemplateParameterOperations)
                    {
                        if (!string.IsNullOrWhiteSpace(possibleTemplateParameterOperation) && String.Compare(possibleTemplateParameterOperation, templateOperationValue, true, CultureInfo.InvariantCulture) == 0)
                        {
                            currentOperationValueIsUsable = true;
                            break;
                        }
                    }
                }

                // No user has defined an operation.
                string calculatedOperationValue = "???";
                // Exactly one remaining candidate becomes the calculated value; otherwise "???" is
                // written when an update is needed.
                if (filteredPossibleTemplateParameterOperations.Count == 1)
                {
                    calculatedOperationValue = filteredPossibleTemplateParameterOperations[0];
                }

                bool updateRequired = false;
                // Example: candidates ADD and SUB with stored "mul". The stored value is not
                // usable and not blank, and there is no unique candidate, but candidates exist, so
                // "???" is written. With no candidates at all, a non-blank stored operation is
                // kept.
                if (currentOperationValueIsUsable)
                {
                    updateRequired = false;
                }
                else if (String.IsNullOrWhiteSpace(templateOperationValue))
                {
                    updateRequired = true;
                }
                else if (string.Compare(calculatedOperationValue, "???", true, CultureInfo.InvariantCulture) != 0)
                {
                    updateRequired = true;
                }
                else if (filteredPossibleTemplateParameterOperations.Count > 0)
                {
                    updateRequired = true;
                }

                if (updateRequired)
                {
                    updateParameterState.UpdateRequired = true;
                    if (updateMode.UpdateTemplateValue)
                    {
                        // As for types, the variable is deleted and set again instead of being
                        // edited in place.
                        PolymorphicPart.PartBuilder.DeleteTemplateVariable(TemplateType.Operation, oper.Name);
                        PolymorphicPart.PartBuilder.SetTemplateVariable(TemplateType.Operation, oper.Name, calculatedOperationValue);
                    }
                    else
                    {
                        System.Diagnostics.Debug.Assert(updateMode.Check);
                    }
                }
            }

            return updateParameterState;
        }

        /// <summary>
        /// Initializes lists of template cardinalities, operations and types.
        /// </summary>
        /// <param name="requiredTemplateCardinalities">Required template cardinalities.</param>
        /// <param name="requiredTemplateOperations">Required template operations.</param>
        /// <param name="requiredTemplateTypes">Required template types.</param>
        private void GetTemplateParameterByTemplateType(out IDictionary<string, TemplateParameter> requiredTemplateCardinalities, out IDictionary<string, TemplateParameter> requiredTemplateOperations, out IDictionary<string, TemplateParameter> requiredTemplateTypes)
        {
            // Fresh dictionaries are created even without an instruction, so the update passes can
            // enumerate them without null checks.
            requiredTemplateCardinalities = new Dictionary<string, TemplateParameter>();
            requiredTemplateOperations = new Dictionary<string, TemplateParameter>();
            requiredTemplateTypes = new Dictionary<string, TemplateParameter>();

            if ((Instruction != null) && (Instruction.TemplateParameterInfo != null))
            {
                // Template kinds other than the three handled below are ignored. A name that
                // appears twice within one kind makes Dictionary.Add throw, which escapes from the
                // constructor.
                foreach (TemplateParameter templatePar in Instruction.TemplateParameterInfo)
                {
                    switch (templatePar.Type)
                    {
                        case TemplateType.Cardinality:
                            requiredTemplateCardinalities.Add(templatePar.Name, templatePar);
                            break;
                        case TemplateType.Operation:
                            requiredTemplateOperations.Add(templatePar.Name, templatePar);
                            break;
                        case TemplateType.Type:
                            requiredTemplateTypes.Add(templatePar.Name, templatePar);
                            break;
                    }
                }
            }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// This method checks and modifies the template parameters
        /// </summary>
        /// <param name="updateMode">Defines which modification have to update.</param>
        /// <returns><see cref="UpdateParameterReturnState"/> object with update information.</returns>
        public UpdateParameterReturnState UpdateTemplateParameters(TemplateParameterUpdateMode updateMode)
        {
            // This is the only public entry point. The mode must have Check set and UpdateNet
            // cleared; UpdateTemplateValue then decides between reporting and modifying.
            UpdateParameterReturnState updateParameterState = new UpdateParameterReturnState();
            if (updateMode == null)
            {
                throw new ArgumentNullException("updateMode");
            }

            if (!updateMode.Check)
            {
                throw new ArgumentException("The check flag has to be set.", "updateMode");
            }

            // Only template variables on the part are touched here; changing the net is refused
            // outright.
            if (updateMode.UpdateNet)
            {
                throw new ArgumentException("This method can not update the net. It can only check.", "updateMode");
            }

            // A null part or a null instruction is reported through Error instead of an exception,
            // and no pass runs.
            if (PolymorphicPart == null)
            {
                updateParameterState.Error = true;
            }
            else if (Instruction == null)
            {
                updateParameterState.Error = true;
            }
            else
            {
                bool updateIsNecessary = true;

                // Work is skipped only when the instruction declares no template parameters and
                // the part stores no template variable of any of the three kinds.
                if ((Instruction.TemplateParameterInfo == null || Instruction.TemplateParameterInfo.Length == 0))
                {
                    if (!PolymorphicPart.AccessHelper.HasTemplateVariableOfType(TemplateType.Cardinality) &&
                        !PolymorphicPart.AccessHelper.HasTemplateVariableOfType(TemplateType.Operation) &&
                        !PolymorphicPart.AccessHelper.HasTemplateVariableOfType(TemplateType.Type))
                    {
                        updateIsNecessary = false;
                    }
                }

                if (updateIsNecessary)
                {
                    // Obsolete variables are removed before the values are recalculated. Both
                    // steps run in the same mode, so a check reports the combined need.
                    updateParameterState |= DeleteObsoleteTemplateParameters(updateMode);
                    updateParameterState |= UpdateTemplateParameterValues(updateMode);
                }
            }

            if (updateParameterState.IsErrorOrAbortFlagSet())
            {
                // When Error or Abort is set, a fresh state carrying only those two flags is
                // returned, so UpdateRequired and any other flags are dropped.
                updateParameterState = new UpdateParameterReturnState
                {
                    Error = updateParameterState.Error,
                    Abort = updateParameterState.Abort
                };
            }

            return updateParameterState;
        }

        #endregion

    }
}
