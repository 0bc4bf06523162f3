/*
 * Builds the instruction tree offered for one device family and programming language, using the
 * trees delivered by the library content service. GetViewRootInstructionElement first detaches
 * cached elements from their old parents. It then fetches five trees in a fixed order: basic,
 * extended, technology, communication and optional. Each tree comes filtered by its tree type, is
 * converted node by node into InstructionElements, and its category root is hung under a new Root.
 * Conversion records every library instruction that is valid for the language in the caller's
 * dictionary, keyed by its upper-cased version GUID, and takes over the children and check state
 * of any element already cached there. Instructions sharing a type GUID within one folder are
 * grouped under an Implicit parent as version entries. After the build, check states are
 * aggregated from the leaves up, event sign-ups are set, and dependent and required links are
 * filled in from the service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.PlcLanguages.BlockLogic.LCSDefines;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    ///     Builds the instruction profile tree based on the program language.
    /// </summary>
    public sealed class InstructionProfileVisualisationService : DlcBase, IInstructionProfileVisualisationService
    {
        #region properties

        /// <summary>
        ///     The DLC ID of the LibraryContentService.
        /// </summary>
        private const string s_LibraryContentServiceDlc = "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService";

        /// <summary>
        ///     LibraryContentService DL for access.
        /// </summary>
        private ILibraryContentService m_LibraryContentService;

        /// <summary>
        ///     Gets the LibraryContentService dlc.
        /// </summary>
        /// <value>The LibraryContentService dlc.</value>
        private ILibraryContentService LibraryContentService
            => m_LibraryContentService ??= WorkingContextExtensionFacade.Instance.TryLoadDlc<ILibraryContentService>(
                   WorkingContext,
                   s_LibraryContentServiceDlc);

        /// <summary>
        /// Gets the mnemonic for the current operation mode.
        /// </summary>
        private Mnemonic CurrentMnemonic
        {
            // Resolved on every read from the IParserUtilities common service and never cached, so
            // IsElementOfThisType always sees the mnemonic that is set at that moment.
            get
            {
                var parserUtilities = GetCommonService<IParserUtilities>();
#pragma warning disable UNITY // Member access missing context number
                return parserUtilities.CurrentMnemonic;
#pragma warning restore UNITY // Member access missing context number
            }
        }

        #endregion properties

        #region InstructionProfileVisualisationService

        #region called functions

        /// <inheritdoc />
        public IInstructionElement GetViewRootInstructionElement(
            string deviceFamilyName,
            string progLanguage,
            IDictionary<string, IInstructionElement> globalInstructionDictionary)
        {
            // The dictionary is the shared cache that every later step reads and rewrites, so it
            // is mandatory; deviceFamilyName and progLanguage are passed on to the service and
            // filters unchecked.
            if (globalInstructionDictionary == null)
            {
                throw new ArgumentNullException(nameof(globalInstructionDictionary));
            }

            // A new Root is created on each call. Only categories that still hold instructions
            // after filtering are appended to it, so the Root can end up with anywhere from zero
            // to five children.
            IInstructionElement baseRoot = new InstructionElement(InstructionElementTypes.Root);

            foreach (var instr in globalInstructionDictionary.Values)
            {
                // Elements cached by an earlier build still point at parents in the old tree.
                // Their parent event handlers are changed by SetEventsForParentsHandler(instr,
                // true) and Parent is cleared, so conversion can re-parent them. Null entries are
                // skipped.
                if (instr?.Parent != null)
                {
                    instr.Parent.SetEventsForParentsHandler(instr, true);
                    instr.Parent = null;
                }
            }

            // Basic instructions pass isSingleVersioned false. A new instruction is added straight
            // into its folder and gets an Implicit version parent only when a second element with
            // the same type GUID turns up in that folder. The four other trees pass true and wrap
            // even the first occurrence.
            var basicList = LibraryContentService.GetUnprofiledBasicTree(FilterCallbackForBasicInstructions, deviceFamilyName);
            baseRoot = AddInstructionsToBase(
                basicList,
                globalInstructionDictionary,
                progLanguage,
                baseRoot,
                false);

            var extendedList = LibraryContentService.GetUnprofiledBasicTree(
                FilterCallbackForExtendedInstructions,
                deviceFamilyName);
            baseRoot = AddInstructionsToBase(
                extendedList,
                globalInstructionDictionary,
                progLanguage,
                baseRoot,
                true);

            var technologyList = LibraryContentService.GetUnprofiledBasicTree(
                FilterCallbackForTechnologyInstructions,
                deviceFamilyName);
            baseRoot = AddInstructionsToBase(
                technologyList,
                globalInstructionDictionary,
                progLanguage,
                baseRoot,
                true);

            var communicationList = LibraryContentService.GetUnprofiledBasicTree(
                FilterCallbackForCommunicationInstructions,
                deviceFamilyName);
            baseRoot = AddInstructionsToBase(
                communicationList,
                globalInstructionDictionary,
                progLanguage,
                baseRoot,
                true);

            var optionalInstructions = LibraryContentService.GetUnprofiledBasicTree(FilterCallbackForOptionalInstructions, deviceFamilyName);
            baseRoot = AddInstructionsToBase(optionalInstructions,
                globalInstructionDictionary,
                progLanguage,
                baseRoot,
                true);

            // Check states are aggregated only once the whole tree exists, so each folder state
            // reflects its finished children.
            SetCheckStates(baseRoot);
            SetEventSignUps(baseRoot);
            // Dependencies run last, when the dictionary holds the instructions of all five trees,
            // so links that cross tree types can be resolved.
            SetDependencies(globalInstructionDictionary);

            return baseRoot;
        }

        /// <inheritdoc />
        public void SetEventSignUps(IInstructionElement instruction)
        {
            // Recurses over the whole subtree. Only elements that have a parent sign up, so the
            // Root itself never does, but its descendants still do.
            if (instruction != null)
            {
                if (instruction.Parent != null)
                {
                    instruction.SetEventSignUpsForElement();
                }

                if (instruction.Children != null && instruction.Children.Count != 0)
                {
                    // Children are iterated as the concrete InstructionElement class, so a child
                    // of any other IInstructionElement implementation makes the cast throw
                    // InvalidCastException.
                    foreach (InstructionElement tempInstruction in instruction.Children)
                    {
                        SetEventSignUps(tempInstruction);
                    }
                }
            }
        }

        #endregion called functions

        #region local functions

        /// <summary>
        ///     A recursive search method to set the check states
        /// </summary>
        /// <param name="baseRoot">The base root instruction element.</param>
        private void SetCheckStates(IInstructionElement baseRoot)
        {
            // Only the root state is assigned here. DeterminateChildrenStates recurses and writes
            // the state of every descendant that has children along the way; a root without
            // children keeps its state.
            if (baseRoot?.Children != null && baseRoot.Children.Count != 0)
            {
                baseRoot.IsChecked = DeterminateChildrenStates(baseRoot.Children);
            }
        }

        /// <summary>
        ///     Sets the dependencies.
        /// </summary>
        /// <param name="globalInstructionDictionary">
        ///     The global instruction dictionary.
        /// </param>
        private void SetDependencies(IDictionary<string, IInstructionElement> globalInstructionDictionary)
        {
            // Each key is parsed with new Guid, which throws FormatException for a key that is not
            // a GUID string.
            if (globalInstructionDictionary != null && globalInstructionDictionary.Count != 0)
            {
                foreach (var key in globalInstructionDictionary.Keys)
                {
                    // The dependant versions the service returns for this key are linked only if
                    // they are themselves cached; versions outside the dictionary are ignored.
                    var dependantElementVersions =
                        LibraryContentService.GetDependantElementVersions(new Guid(key));
                    if (dependantElementVersions != null && dependantElementVersions.Length != 0)
                    {
                        foreach (Guid versnGUID in dependantElementVersions)
                        {
                            // Guid.ToString() gives the lowercase hyphenated form, so upper-casing
                            // it matches keys stored through VersionGuid.ToUpperInvariant(),
                            // provided VersionGuid uses the same hyphenated format.
                            var versionGuid = versnGUID.ToString().ToUpperInvariant();
                            if (globalInstructionDictionary.ContainsKey(versionGuid))
                            {
                                globalInstructionDictionary[key].DependentInstructions.Add(
                                    globalInstructionDictionary[versionGuid]);
                            }
                        }
                    }

                    // The array variable is reused for the needed versions, which fill
                    // RequiredInstructions instead of DependentInstructions.
                    dependantElementVersions = LibraryContentService.GetNeededElementVersions(new Guid(key));
                    if (dependantElementVersions != null && dependantElementVersions.Length != 0)
                    {
                        foreach (Guid versnGUID in dependantElementVersions)
                        {
                            var versnGUIDStr = versnGUID.ToString().ToUpperInvariant();
                            if (globalInstructionDictionary.ContainsKey(versnGUIDStr))
                            {
                                globalInstructionDictionary[key].RequiredInstructions.Add(
                                    globalInstructionDictionary[versnGUIDStr]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Converts the GuiNode Collection given to an IInstructionElement structure.
        /// </summary>
        /// <param name="guiNodes">
        ///     The GuiNode array containing the GuiNodes.
        /// </param>
        /// <param name="instructionDictionary">
        ///     The instructionDictionary which is a global cache of readily created
        ///     InstructionElements
        /// </param>
        /// <param name="progLanguage">The programming language</param>
        /// <param name="isSingleVersioned">Is single versioned or not</param>
        /// <returns>The converted IInstructionElement tree.</returns>

        private IInstructionElement ConvertGuiNodeCollection(
            IGuiNode[] guiNodes,
            IDictionary<string, IInstructionElement> instructionDictionary,
            string progLanguage,
            bool isSingleVersioned)
        {
            // An empty array, or one whose first entry is null, yields null, and the category is
            // then left out.
            if (guiNodes != null && guiNodes.Length != 0 && guiNodes[0] != null)
            {
                // The first node alone picks the category root through its TreeType. Each call's
                // filter callback selects a single tree type, so that node stands for the whole
                // array.
                var parentFolderElement = CreateParentElement(guiNodes[0] as GuiNode);
                foreach (var node in guiNodes)
                {
                    var newInstruction = GuiNodeToInstructionElementStructureConverter(
                        node,
                        parentFolderElement,
                        instructionDictionary,
                        progLanguage,
                        isSingleVersioned);

                    // Only top-level nodes that kept children are attached, so empty folders and
                    // childless top-level elements are dropped here. Any instructions they
                    // registered stay in the dictionary.
                    if (newInstruction?.Children != null && newInstruction.Children.Count != 0)
                    {
                        parentFolderElement.Children.Add(newInstruction);
                    }
                }

                // Null is returned when nothing survived conversion, which makes
                // AddInstructionsToBase skip the category.
                if (parentFolderElement?.Children != null && parentFolderElement.Children.Count != 0)
                {
                    return parentFolderElement;
                }
            }

            return null;
        }

        /// <summary>
        ///     Adds all instructions to base.
        /// </summary>
        private IInstructionElement AddInstructionsToBase(
            IGuiNode[] instructions,
            IDictionary<string, IInstructionElement> globalInstructionDictionary,
            string progLanguage,
            IInstructionElement baseRoot,
            bool isSingleVersioned)
        {
            // The same baseRoot reference comes back unchanged except for the possible new child,
            // so the caller's reassignment is harmless.
            var instructionElement = ConvertGuiNodeCollection(
                instructions,
                globalInstructionDictionary,
                progLanguage,
                isSingleVersioned);

            if (instructionElement != null)
            {
                baseRoot.Children.Add(instructionElement);
            }

            return baseRoot;
        }

        /// <summary>
        /// Determinates the checked state of an instruction.
        /// </summary>
        /// <returns>the checked state of an instruction</returns>
        private static CheckState DeterminateChildrenStates(IList<IInstructionElement> childInstructions)
        {
            // Worked example: for children Checked, Unchecked, Checked, the first sets
            // Indeterminate with count 1, the second changes nothing, and the third reaches count
            // 2 of 3, so the result is Indeterminate. Three Checked children return Checked early
            // at the third. All Unchecked returns Unchecked.
            var resultState = CheckState.Unchecked;
            var checkedCount = 0;
            foreach (var child in childInstructions)
            {
                // A Dependent child copies its Parent's current IsChecked and overwrites
                // resultState with it. It is not counted, so the early Checked return can never
                // fire for a list that contains one.
                if (child.ElementType == InstructionElementTypes.Dependent &&
                    child.Parent != null)
                {
                    child.IsChecked = child.Parent.IsChecked;
                    resultState = child.IsChecked;
                    continue;
                }

                CheckState currentState;
                if (child.Children != null && child.Children.Count != 0)
                {
                    // The recursion writes the aggregated state onto each child that has children,
                    // so a single call updates the whole subtree from the leaves upward.
                    currentState = DeterminateChildrenStates(child.Children);
                    child.IsChecked = currentState;
                }
                else
                {
                    currentState = child.IsChecked;
                }

                if (currentState == CheckState.Checked)
                {
                    // A Checked child lifts the result to at least Indeterminate. An Unchecked
                    // child met later never lowers it back.
                    resultState = CheckState.Indeterminate;
                    checkedCount++;
                    if (checkedCount == childInstructions.Count)
                    {
                        return CheckState.Checked;
                    }
                }

                if (currentState == CheckState.Indeterminate)
                {
                    child.IsChecked = CheckState.Indeterminate;
                    resultState = CheckState.Indeterminate;
                }
            }

            return resultState;
        }

        /// <summary>
        ///     Recursive tree conversion function.
        /// </summary>
        /// <param name="guiNode">
        ///     The GuiNode that should be converted.
        /// </param>
        /// <param name="parentElement">
        ///     The direct parent element to the current GuiNode, which
        ///     is either a Folder or an InstructionCategory
        /// </param>
        /// <param name="instructionDictionary">
        ///     The instructionDictionary which is a global cache of readily created
        ///     InstructionElements
        /// </param>
        /// <param name="progLanguage">The programming language</param>
        /// <returns>An IInstructionElement tree.</returns>
        /// <param name="isSingleVersioned">Is single versioned or not</param>
        private IInstructionElement GuiNodeToInstructionElementStructureConverter(
            IGuiNode guiNode,
            IInstructionElement parentElement,
            IDictionary<string, IInstructionElement> instructionDictionary,
            string progLanguage,
            bool isSingleVersioned)
        {
            // Structure nodes become Folder, InstructionCategory or ParameterCategory elements
            // with an empty version and GUID. Their children are converted recursively with the
            // new element as parent.
            if (guiNode is IGuiStructureNode structureNode)
            {
                var tempElement = new InstructionElement(
                    DetermineNodeType(structureNode),
                    string.Empty,
                    parentElement,
                    string.Empty,
                    guiNode);

                // a structure node has always children, but never a reference to
                // an instruction since it represents a structure Folder or
                // InstructionCategory
                if (structureNode.Children != null && structureNode.Children.Length != 0)
                {
                    foreach (var child in structureNode.Children)
                    {
                        var tempChild = GuiNodeToInstructionElementStructureConverter(
                            child,
                            tempElement,
                            instructionDictionary,
                            progLanguage,
                            isSingleVersioned);

                        // The lookup runs against what has already been added to this folder,
                        // checking direct children and grandchildren. A later version of an
                        // instruction already in this folder is therefore found, while the same
                        // instruction in another folder is not.
                        var hitInstructionElement = GetHitInstructionElement(tempElement, tempChild);

                        if (tempChild != null)
                        {
                            if (hitInstructionElement == null)
                            {
                                // Here the child is a new instruction. When single versioned it is
                                // wrapped in an Implicit parent; otherwise it is added directly.
                                if (tempChild.ElementType != InstructionElementTypes.Folder &&
                                    tempChild.ElementType != InstructionElementTypes.InstructionCategory)
                                {
                                    if (isSingleVersioned)
                                    {
                                        HandleVersionInstructions(null, tempChild, tempElement,
                                            instructionDictionary);
                                    }
                                    else
                                    {
                                        tempElement.Children.Add(tempChild);
                                    }
                                }
                                else
                                {
                                    // Nested folders and categories are kept only if they still
                                    // have children, so empty branches are pruned bottom-up.
                                    if (tempChild.Children != null && tempChild.Children.Count != 0)
                                    {
                                        tempElement.Children.Add(tempChild);
                                    }
                                }
                            }
                            else
                            {
                                // A same-type element already exists in this folder, so the child
                                // is merged into its version group.
                                HandleVersionInstructions(hitInstructionElement, tempChild, tempElement,
                                    instructionDictionary);
                            }
                        }
                    }
                }

                // Structure nodes are always returned, even with no children; the caller decides
                // whether to keep them.
                return tempElement;
            }
            else
            {
                // Any node that is neither a structure node nor a GuiElementNode ends in the null
                // return.
                if (guiNode is GuiElementNode ele)
                {
                    var gui = ele;
                    // The key is upper-cased so that lookups match whatever case the node
                    // supplies.
                    var guid = gui.VersionGuid.ToUpperInvariant();
                    var tempElement = new InstructionElement(
                        InstructionElementTypes.Instruction,
                        gui.Version,
                        parentElement,
                        guid,
                        guiNode);

                    tempElement.ProgramLanguages = gui.ProgrammingLanguages;

                    var validForThisProgLanguage = ValidForThisProgLanguage(tempElement, progLanguage);

                    // First sighting of a valid library instruction: it is registered and
                    // returned. Non-library instructions, and those invalid for the language,
                    // return null and never enter the dictionary.
                    if (gui.IsLibraryInstruction &&
                        instructionDictionary != null &&
                        instructionDictionary.ContainsKey(guid) == false &&
                        validForThisProgLanguage)
                    {
                        instructionDictionary.Add(guid, tempElement);

                        return tempElement;
                    }
                    else if (gui.IsLibraryInstruction &&
                             instructionDictionary != null &&
                             instructionDictionary.ContainsKey(guid) &&
                             validForThisProgLanguage)
                    {
                        // The GUID is already cached, from an earlier build or from an earlier
                        // tree or folder in this one. The new element takes over the cached
                        // children, re-parented to itself, and the cached check state.
                        tempElement.Parent = parentElement;
                        if (tempElement.Children != null && instructionDictionary[guid].Children != null)
                        {
                            foreach (InstructionElement item in instructionDictionary[guid].Children)
                            {
                                item.Parent = tempElement;
                            }

                            tempElement.Children = instructionDictionary[guid].Children;
                        }

                        tempElement.IsChecked = instructionDictionary[guid].IsChecked;
                        // The cache now points at the new element. An earlier tree position from
                        // this build keeps the old object, while HandleVersionInstructions and
                        // SetDependencies work on the new one.
                        instructionDictionary[guid] = tempElement;

                        if (instructionDictionary[guid].ElementType != InstructionElementTypes.VersionInstruction)
                        {
                            instructionDictionary[guid].Parent = parentElement;
                        }

                        return tempElement;
                    }
                }
                }

                // Reached for other node types, non-library instructions, instructions invalid for
                // the language, and a null dictionary.
                return null;
        }

        /// <summary>
        ///     Checks if an instruction should be displayed for a given program
        ///     language.
        /// </summary>
        /// <param name="instruction">
        ///     The Instruction to check for its program languages.
        /// </param>
        /// <param name="currentProgLang">
        ///     The program language to match.
        /// </param>
        /// <returns>
        ///     True if the instruction is for this language, false if not.
        /// </returns>
        private bool ValidForThisProgLanguage(
            IInstructionElement instruction,
            string currentProgLang)
        {
            // An empty or null language list counts as valid for every language, and a null
            // instruction as invalid. Example: ["LAD","FBD"] with "LAD" and no arguments is valid,
            // because IsElementOfThisType returns false.
            if (instruction?.ProgramLanguages != null && instruction.ProgramLanguages.Length != 0)
            {
                foreach (var progLang in instruction.ProgramLanguages)
                {
                    // For the GRAPH sub-languages, the first "GRAPH" entry decides outright.
                    // "GRAPH_LAD" is valid only if IsElementOfThisType accepts it, for example
                    // through a "LAD PermOp" argument.
                    if (currentProgLang == "GRAPH_LAD" && (progLang == "GRAPH"))
                    {
                        return IsElementOfThisType(instruction, currentProgLang);
                    }

                    if (currentProgLang == "GRAPH_FBD" && progLang == "GRAPH")
                    {
                        return IsElementOfThisType(instruction, currentProgLang);
                    }

                    // For a plain language match the test is inverted, so an argument that makes
                    // IsElementOfThisType return true excludes the instruction. An example is
                    // "German" while the mnemonic is German. The loop then moves on to the next
                    // listed language.
                    if (progLang == currentProgLang && !IsElementOfThisType(instruction, currentProgLang))
                    {
                        return true;
                    }
                }
            }
            else if (instruction != null)
            {
                if (instruction.ProgramLanguages == null || instruction.ProgramLanguages.Length == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Checks if an instruction should be displayed for a given sub program
        ///     language.
        /// </summary>
        /// <param name="instruction">
        ///     The Instruction to check for its program languages.
        /// </param>
        /// <param name="subLang">
        ///     The sub program language to match. This can be GRAPH_LAD or GRAPH_FBD
        /// </param>
        /// <returns>
        ///     True if the instruction is for this language, false if not.
        /// </returns>
        private bool IsElementOfThisType(IInstructionElement instruction, string subLang)
        {
            // Check if there are argument arrays to check with the "PermOp" key, it should be
            // set to the program language (Currently only set for GRAPH)
            var guiNode = (Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.GuiElementNode)instruction.ReferenceGuiNode;
            // The direct cast throws InvalidCastException when ReferenceGuiNode is not a
            // GuiElementNode. A null reference stays null, and the method then returns false.
            var arguments = guiNode?.AdditionalArguments;

            if (arguments == null)
            {
                return false;
            }

            // Walks the two-dimensional array row by row within its actual bounds. The first
            // argument that matches one of the rules below decides the result, and unmatched
            // arguments let the scan continue.
            for (var i = arguments.GetLowerBound(0); i <= arguments.GetUpperBound(0); i++)
            {
                for (var j = arguments.GetLowerBound(1); j <= arguments.GetUpperBound(1); j++)
                {
                    var argument = arguments[i, j];

                    // The PermOp arguments give true only for their own GRAPH sub-language, false
                    // for the other one, and false for any other language except "GRAPH".
                    if ((argument == "LAD PermOp") && (subLang == "GRAPH_LAD"))
                    {
                        return true;
                    }
                    else if ((argument == "FBD PermOp") && (subLang == "GRAPH_FBD"))
                    {
                        return true;
                    }
                    else if ((argument == "LAD PermOp") && (subLang == "GRAPH_FBD"))
                    {
                        return false;
                    }
                    else if ((argument == "FBD PermOp") && (subLang == "GRAPH_LAD"))
                    {
                        return false;
                    }
                    // also check without CurrentMnemonic if it is not explicitly set to German/English
                    else if ((argument == "LAD PermOp") && (subLang != "GRAPH_LAD") && (subLang != "GRAPH"))
                    {
                        return false;
                    }
                    else if ((argument == "FBD PermOp") && (subLang != "GRAPH_FBD") && (subLang != "GRAPH"))
                    {
                        return false;
                    }
                    // If both statements are not valid, the element can be created in both languages
                    else if ((argument == "LAD PermOp") && (subLang != "GRAPH_LAD")
                             || (argument == "FBD PermOp") && (subLang != "GRAPH_FBD"))
                    {
                        return true;
                    }

                    // Check if there is an argument for German/English coding
                    Mnemonic mnemonic = CurrentMnemonic;
                    if ((argument == "German") && (mnemonic == Mnemonic.German) ||
                        (argument == "International") && (mnemonic == Mnemonic.English))
                    {
                        return true;
                    }
                }
            }

            // No deciding argument was found, which callers read as the element not being tied to
            // this sub-language.
            return false;
        }

        /// <summary>
        /// Checks whether the instruction is already present, and if so, the versions will be marked as Version Instructions
        /// </summary>
        /// <param name="hitInstructionElement">The already present instruction element, or null.</param>
        /// <param name="tempChild">The newly converted instruction element.</param>
        /// <param name="instruction">The parent element.</param>
        /// <param name="instructionDictionary">The global instruction cache.</param>
        private static void HandleVersionInstructions(
            IInstructionElement hitInstructionElement,
            IInstructionElement tempChild,
            IInstructionElement instruction,
            IDictionary<string, IInstructionElement> instructionDictionary)
        {
            // The converter returns only elements it has just stored under their version GUID, so
            // the lookup below yields tempChild itself.
            if (hitInstructionElement == null)
            {
                // New Instruction
                var versionInstructionParent = new InstructionElement(InstructionElementTypes.Implicit);

                // If Name or VersionGuid is null, nothing is added, and the instruction is missing
                // from the tree while still cached.
                if (tempChild.Name != null && tempChild.VersionGuid != null)
                {
                    versionInstructionParent.Name = tempChild.Name;
                    versionInstructionParent.Parent = instruction;

                    var version = instructionDictionary[tempChild.VersionGuid];

                    // The version entry is renamed to its version string, so Name equals Version.
                    // That equality is what later sends a further version of this instruction to
                    // the final branch.
                    version.Name = tempChild.Version;
                    version.ElementType = InstructionElementTypes.VersionInstruction;
                    versionInstructionParent.ReferenceGuiNode = version.ReferenceGuiNode;
                    versionInstructionParent.Icon = null;
                    version.Icon = null;

                    versionInstructionParent.Children.Add(version);
                    version.Parent = versionInstructionParent;

                    instruction.Children.Add(versionInstructionParent);
                }
            }
                // Version Merge with first occurrence
                else if (hitInstructionElement.Name != hitInstructionElement.Version)
            {
                var versionInstructionParent = new InstructionElement(InstructionElementTypes.Implicit);
                    
                if (hitInstructionElement.Name != null)
                {
                    versionInstructionParent.Name = hitInstructionElement.Name;
                    versionInstructionParent.Parent = instruction;
                }

                // The Implicit parent gets its own new list before the two versions are added to
                // it.
                versionInstructionParent.Children = new List<IInstructionElement>();

                if (hitInstructionElement.VersionGuid != null &&
                    instructionDictionary.ContainsKey(hitInstructionElement.VersionGuid))
                {
                    IInstructionElement version1 = instructionDictionary[hitInstructionElement.VersionGuid];
                    IInstructionElement version2 = instructionDictionary[tempChild.VersionGuid];

                    version1.Name = hitInstructionElement.Version;
                    version2.Name = tempChild.Version;

                    version1.ElementType = InstructionElementTypes.VersionInstruction;
                    version2.ElementType = InstructionElementTypes.VersionInstruction;

                    versionInstructionParent.ReferenceGuiNode = hitInstructionElement.ReferenceGuiNode;

                    versionInstructionParent.Icon = null;
                    version2.Icon = null;
                    version1.Icon = null;

                    versionInstructionParent.Children.Add(version1);
                    version1.Parent = versionInstructionParent;

                    versionInstructionParent.Children.Add(version2);
                    version2.Parent = versionInstructionParent;
                }

                instruction.Children.Add(versionInstructionParent);
                
                //Hit only can appear on branch level due to GetHitInstructionElement, so remove always o.k.
                if (instruction.Children.Contains(hitInstructionElement))
                {
                    instruction.Children.Remove(hitInstructionElement);
                }
            }

            // already there: Update Version and move the Version to the correct folder
            else
            {
                // The hit is already a version entry, with Name equal to Version, found as a
                // grandchild. The new version is appended to the hit's Implicit parent. Without a
                // cached hit GUID or a parent, the new version is not added anywhere.
                if (instructionDictionary.ContainsKey(hitInstructionElement.VersionGuid) &&
                    hitInstructionElement.Parent != null)
                {
                    var version = instructionDictionary[tempChild.VersionGuid];
                
                    version.Name = tempChild.Version;
                    version.ElementType = InstructionElementTypes.VersionInstruction;
                    version.Parent = hitInstructionElement.Parent;
                    version.Icon = null;

                    hitInstructionElement.Parent.Children.Add(version);
                }
            }
        }

        /// <summary>
        ///     Gets the hit instruction element.
        /// </summary>
        /// <param name="instruction">
        ///     The instruction.
        /// </param>
        /// <param name="tempChild">
        ///     The temporary child.
        /// </param>
        /// <returns>
        ///     Instruction element.
        /// </returns>
        private static IInstructionElement GetHitInstructionElement(
            IInstructionElement instruction,
            IInstructionElement tempChild)
        {
            // Searches two levels: each direct child, then that child's children. It returns the
            // first element whose GuiElementNode TypeGUID equals tempChild's and whose type is not
            // Implicit.
            if (instruction != null &&
                tempChild != null &&
                instruction.Children != null &&
                instruction.Children.Count > 0 &&
                tempChild.ReferenceGuiNode != null)
            {
                // If tempChild's reference is not a GuiElementNode, refGuiNode is null, nothing
                // can match, and null results.
                var refGuiNode = tempChild.ReferenceGuiNode as GuiElementNode;

                foreach (var child in instruction.Children)
                {
                    GuiElementNode gui;
                    if (child.ReferenceGuiNode is GuiElementNode elementNode)
                    {
                        gui = elementNode;
                        if (gui != null && refGuiNode != null &&
                            gui.TypeGUID == refGuiNode.TypeGUID &&
                            child.ElementType != InstructionElementTypes.Implicit)
                        {
                            return child;
                        }
                    }

                    // Structure elements never match themselves, since their reference is not a
                    // GuiElementNode, but their children are still searched here.
                    if (child.Children == null || child.Children.Count <= 0)
                    {
                        continue;
                    }

                    foreach (var subchild in child.Children)
                    {
                        if (subchild.ReferenceGuiNode is GuiElementNode node)
                        {
                            var subGui = node;
                            if (subGui != null && refGuiNode != null &&
                                subGui.TypeGUID == refGuiNode.TypeGUID &&
                                subchild.ElementType != InstructionElementTypes.Implicit)
                            {
                                return subchild;
                            }
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        /// <summary>
        ///     Creates the parent element either the folder or the instruction
        ///     category for the current group of GuiNodes.
        /// </summary>
        /// <param name="guiNode">A random GuiNode of the current group.</param>
        /// <returns>The parent element, or null if the tree type is unknown.</returns>
        private static IInstructionElement CreateParentElement(GuiNode guiNode)
        {
            // The tree type text is matched exactly. Each known type gives a Root named after it,
            // except "Optional Instructions", which becomes "OptionalPackages"; any other value
            // gives null.
            if (guiNode != null)
            {
                IInstructionElement tempElement = new InstructionElement(InstructionElementTypes.Root);

                // very unfortunate and rough distinction but this is the only distinction
                // possible

                switch (guiNode.TreeType)
                {
                    case "Basic Instructions":
                        tempElement.Name = "Basic Instructions";
                        return tempElement;
                    case "Communication":
                        tempElement.Name = "Communication";
                        return tempElement;
                    case "Extended Instructions":
                        tempElement.Name = "Extended Instructions";
                        return tempElement;
                    case "Technology":
                        tempElement.Name = "Technology";
                        return tempElement;
                    case "Optional Instructions":
                        tempElement.Name = "OptionalPackages";
                        return tempElement;
                }
            }

            return null;
        }

        /// <summary>
        /// Converts the structure type of an IGuiStructure to the
        /// InstructionElementType
        /// </summary>
        /// <param name="guiStructureNode">
        ///     The IGuiStructureNode which should be converted.
        /// </param>
        /// <returns>
        ///     The InstructionElementType of the given IGuiStructureNode
        /// </returns>
        private static InstructionElementTypes DetermineNodeType(IGuiStructureNode guiStructureNode)
        {
            // Folder and InstructionCategory map one to one, and every other structure type
            // becomes ParameterCategory.
            if (guiStructureNode.StructureType == LCSStructureTypes.Folder)
            {
                return InstructionElementTypes.Folder;
            }

            if (guiStructureNode.StructureType == LCSStructureTypes.InstructionCategory)
            {
                return InstructionElementTypes.InstructionCategory;
            }

            return InstructionElementTypes.ParameterCategory;
        }

        /// <summary>
        /// Callback function for filtering the tree results
        /// This filter returns a tree saying Basic Instructions.
        /// </summary>
        private static LCSFilterResults FilterCallbackForBasicInstructions(
            IFilterElement element)
        {
            // Each filter callback accepts only elements whose TreeType equals its one tree name,
            // using case-sensitive ordinal string equality, and discards the rest. The names are
            // the same ones CreateParentElement recognises.
            var returnVal = LCSFilterResults.Discard;

            if (element.TreeType == "Basic Instructions")
            {
                returnVal = LCSFilterResults.Accept;
            }

            return returnVal;
        }

        /// <summary>
        /// Callback function for filtering the tree results
        /// This filter returns a tree saying Extended Instructions.
        /// </summary>
        private static LCSFilterResults FilterCallbackForExtendedInstructions(
            IFilterElement element)
        {
            // Selects only the "Extended Instructions" tree.
            var returnVal = LCSFilterResults.Discard;

            if (element.TreeType == "Extended Instructions")
            {
                returnVal = LCSFilterResults.Accept;
            }

            return returnVal;
        }

        /// <summary>
        /// Callback function for filtering the tree results
        /// This filter returns a tree saying Technology.
        /// </summary>
        private static LCSFilterResults FilterCallbackForTechnologyInstructions(
            IFilterElement element)
        {
            // Selects only the "Technology" tree.
            var returnVal = LCSFilterResults.Discard;

            if (element.TreeType == "Technology")
            {
                returnVal = LCSFilterResults.Accept;
            }

            return returnVal;
        }

        /// <summary>
        /// Callback function for filtering the tree results
        /// This filter returns a tree saying Communication.
        /// </summary>
        private static LCSFilterResults FilterCallbackForCommunicationInstructions(
            IFilterElement element)
        {
            // Selects only the "Communication" tree.
            var returnVal = LCSFilterResults.Discard;

            if (element.TreeType == "Communication")
            {
                returnVal = LCSFilterResults.Accept;
            }

            return returnVal;
        }

        /// <summary>
        /// Callback function for filtering the tree results
        /// This filter returns a tree saying Optional Instructions.
        /// </summary>
        private static LCSFilterResults FilterCallbackForOptionalInstructions(
            IFilterElement element)
        {
            // Selects only the "Optional Instructions" tree, whose root is later named
            // "OptionalPackages".
            var returnVal = LCSFilterResults.Discard;

            if (element.TreeType == "Optional Instructions")
            {
                returnVal = LCSFilterResults.Accept;
            }

            return returnVal;
        }

        #endregion local functions

        #endregion InstructionProfileVisualisationService
    }
}
