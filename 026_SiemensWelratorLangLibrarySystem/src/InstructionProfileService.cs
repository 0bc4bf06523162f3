using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    ///     InstructionProfileService
    /// </summary>
    internal sealed class InstructionProfileService : DlcBase, IInstructionProfileService
    {
        /// <summary>
        ///     Identifier for the pending notification for profile changes.
        /// </summary>
        private NotificationId m_NotificationIdUpdateBL = NotificationId.InvalidId;

        /// <summary>
        ///     Identifier for the pending write notification for profile changes.
        /// </summary>
        private NotificationId m_NotificationIdWrite = NotificationId.InvalidId;

        /// <summary>
        ///     Active profile.
        /// </summary>
        private ICoreObject m_ActiveProfile;

        /// <summary>
        ///     Cached instruction dictionary of the active profile.
        /// </summary>
        private IDictionary<string, IInstructionElement> m_ActiveInstructionProfileDictionary;

        /// <summary>
        ///     Cached project manager.
        /// </summary>
        private IPrimaryProjectManager m_ProjectManager;

        /// <summary>
        ///     Cached notification service.
        /// </summary>
        private INotificationService m_NotificationService;


        /// <summary>
        ///     Gets the active instruction profile.
        ///     Returns the profile that belongs to the currently opened project.
        ///     If the instruction profile is not available the getter returns always null.
        /// </summary>
        /// <value>
        ///     <b>The active instruction profile</b>
        /// </value>
        public ICoreObject ActiveProfile
        {
            get
            {
                if (!IsInstructionProfilingAvailable)
                {
                    return null;
                }

                return m_ActiveProfile;
            }

            private set
            {
                // Assigning the same profile again is ignored, so no icon refresh fires. In the
                // library scope the setter never stores anything, which keeps the field null
                // there.
                if (m_ActiveProfile == value || !IsInstructionProfilingAvailable)
                {
                    return;
                }

                // The icon is reset twice on purpose. The first call targets the profile being
                // replaced, the second targets the new one, so both tree nodes redraw their active
                // marker. Assigning the field between the two calls is what makes each call reach
                // a different object.
                RaiseIconChange();

                m_ActiveProfile = value;

                RaiseIconChange();
            }
        }


        /// <summary>
        ///     Returns a bool value that indicates if the instruction profile is available.
        ///     To get the instruction profile could be disabled by the current library instance of the DLC.
        ///     To get a definite result, it depends on the scope of working context.
        /// </summary>
        /// <value>
        ///     <b>IsInstructionProfilingAvailable</b>
        /// </value>
        public bool IsInstructionProfilingAvailable
        {
            // Profiling is switched off whenever the working context belongs to a library, so
            // profile queries return null there.
            get { return WorkingContext.Scope != "Library"; }
        }

        /// <summary>
        ///     Gets the project manager from the PLC engine
        /// </summary>
        private IPrimaryProjectManager ProjectManager
        {
            get
            {
                // Resolved on first use and cached for the lifetime of this instance.
                return m_ProjectManager ?? (m_ProjectManager = WorkingContext.DlcResolver.Get<IPrimaryProjectManager>());
            }
        }

        /// <summary>
        ///     The notificationservice of the current project
        /// </summary>
        private INotificationService NotificationService =>
            m_NotificationService ?? (m_NotificationService = CurrentCorePersistence?.ProjectContext?.GetNotificationService());

        /// <summary>
        ///     Gets the current CorePersistence.
        /// </summary>
        /// <remarks>
        ///     If project conversion is in process returns the CorePersistence of the converted project.
        /// </remarks>
        private ICorePersistence CurrentCorePersistence
        {
            get
            {
                var localCorePersistence =
                    (ICorePersistence) WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");

                // During project conversion the converted project's persistence is used, not the
                // primary project's.
                if (localCorePersistence.IsProjectConversionActive)
                {
                    return localCorePersistence;
                }

                // Returns null when no primary project is open. Callers use null-conditional
                // access for that reason.
                return
                    (ICorePersistence) ProjectManager?.PrimaryProject?.WorkingContext.DlcManager.Load(
                        @"Siemens.Automation.ObjectFrame.CorePersistence");
            }
        }

        /// <summary>
        ///     Gets the unprofiled instruction dictionary
        /// </summary>
        private IDictionary<string, IInstructionElement> ActiveInstructionProfileDictionary
        {
            get
            {
                // The dictionary is built lazily and only while a project context exists. Before
                // that the getter returns null, which IsAllowedInstruction treats as "everything
                // allowed". Setting the field to null forces a rebuild on the next read.
                if ((m_ActiveInstructionProfileDictionary == null) && (CurrentCorePersistence?.ProjectContext != null))
                {
                    m_ActiveInstructionProfileDictionary = GetAllUnprofiledInstructions();

                    // With no active profile, every instruction keeps the check state the library
                    // tree reports.
                    if (ActiveProfile != null)
                    {
                        IInstructionProfileAttributes content =
                            ActiveProfile.GetAttributeSet<IInstructionProfileAttributes>();
                        ApplyProfileToInstructionDictionary(content.ProfileData,
                            m_ActiveInstructionProfileDictionary);
                    }
                }

                return m_ActiveInstructionProfileDictionary;
            }
        }


        /// <summary>
        ///     Returns the active instruction profile as a dictionary
        /// </summary>
        /// <returns>An instance of dictionary with all instructions of the profile</returns>
        /// <remarks>
        ///     The key of the dictionary is the version GUID.
        /// </remarks>
        IDictionary<string, IInstructionElement> IInstructionProfileService.GetActiveInstructionProfiles()
        {
            return ActiveInstructionProfileDictionary;
        }


        /// <summary>
        ///     Creates a new instruction profile under given project or library
        /// </summary>
        /// <param name="parent">The folder object which will contain the created instruction profile</param>
        /// <returns>The created instruction profile or null if instruction profiling is not available</returns>
        public ICoreObject CreateNewProfile(ICoreObject parent)
        {
            if (parent is null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            ICoreObject profile = null;
            if (IsInstructionProfilingAvailable)
            {
                // A new profile starts with the full unprofiled set, keeping each instruction's
                // current check state, so every instruction stays allowed until it is edited.
                profile = InstructionProfileData.CreateInstance(parent.Context, parent);
                ICoreObject ret = profile;
                ApplyInstructionDictionaryToProfile(ret, GetAllUnprofiledInstructions());
                profile = ret;
            }

            return profile;
        }

        /// <summary>
        ///     Returns bool value that indicates if the instruction with the given version guid can be used at the plc.
        /// </summary>
        /// <param name="versionGuid">Version guid to test</param>
        /// <returns>
        ///     True if an instruction could be used at the plc and the instruction is in the active
        ///     instruction profile, otherwise false.
        /// </returns>
        public bool IsAllowedInstruction(string versionGuid)
        {
            // Empty strings are rejected too, even though the exception type names only null.
            if (versionGuid.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(versionGuid));
            }

            // No dictionary means no project is open, so nothing is restricted.
            if (ActiveInstructionProfileDictionary == null)
            {
                return true;
            }

            IInstructionElement compareInstruction;
            // A GUID the profile does not know is refused, not allowed.
            var retVal = ActiveInstructionProfileDictionary.TryGetValue(versionGuid, out compareInstruction) &&
                         compareInstruction.IsChecked == CheckState.Checked;
            return retVal;
        }

        /// <summary>
        ///     Gets the preferred implementation number of an instruction
        /// </summary>
        /// <param name="orgPartName">Original part name of the instruction</param>
        /// <param name="versionGuid">the version guid of the instruction</param>
        /// <returns>The preferred implementation number or -1 if there is no preferred implementation number</returns>
        public int GetPreferredImplementationNumber(string orgPartName, Guid versionGuid)
        {
            if (orgPartName is null)
            {
                throw new ArgumentNullException(nameof(orgPartName));
            }

            // The Guid is formatted as "D" and upper-cased, for example "0a1b..." becomes
            // "0A1B...", to match the key format.
            var versionGuidString = versionGuid.ToString().ToUpperInvariant();
            if ((ActiveInstructionProfileDictionary != null) &&
                ActiveInstructionProfileDictionary.TryGetValue(versionGuidString, out var instructionElement))
            {
                // The children are only implementations of an instruction, if there are any
                if (instructionElement.Children != null)
                {
                    foreach (var childInstruction in instructionElement.Children)
                    {
                        if (childInstruction.InternalName == orgPartName)
                        {
                            return childInstruction.BlockNumber;
                        }
                    }
                }
            }

            // -1 covers an unknown GUID, no children, and no matching part name.
            return -1;
        }

        /// <summary>
        ///     Returns an unprofiled instruction dictionary
        /// </summary>
        /// <returns>All library instructions that build an unprofiled instruction profile</returns>
        public IDictionary<string, IInstructionElement> GetAllUnprofiledInstructions()
        {
            // Case-insensitive keys let lookups match GUIDs written in any case.
            // GetPreferredImplementationNumber still upper-cases its key.
            PEDictionary<string, IInstructionElement> dictionary =
                new PEDictionary<string, IInstructionElement>(StringComparer.OrdinalIgnoreCase);
            var libraryContentService = ((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance)
                .GetCommonService<ILibraryContentService>(WorkingContext);

            // Each family is scanned separately, so an instruction that exists only for one family
            // still enters the dictionary. The same GUID found in another family goes through
            // DetermineProgramLanguage.
            var plcFamilies = new[] {"S7300", "S7400", "S71500", "S71200", "PC", "S71200G2"};
            foreach (var plcFamily in plcFamilies)
            {
                // Not categorized
                var notCategorizedInstructions = libraryContentService.GetUnprofiledBasicTree(
                    ProfileCallbackForNotCategorizedInstructions, plcFamily);
                AddInstructionToDictionary(notCategorizedInstructions, dictionary);

                // Basic instructions
                var basicInstructions =
                    libraryContentService.GetUnprofiledBasicTree(ProfileCallbackForBasicInstructions, plcFamily);
                AddInstructionToDictionary(basicInstructions, dictionary);

                // Extended instructions
                var extendedInstructions = libraryContentService.GetUnprofiledBasicTree(
                    ProfileCallbackForExtendedInstructions, plcFamily);
                AddInstructionToDictionary(extendedInstructions, dictionary);

                // Technology Instructions
                var technologyInstructions = libraryContentService.GetUnprofiledBasicTree(
                    ProfileCallbackForTechnologyInstructions, plcFamily);
                AddInstructionToDictionary(technologyInstructions, dictionary);

                // Communication Instructions
                var communicationInstructions = libraryContentService.GetUnprofiledBasicTree(
                    ProfileCallbackForCommunicationInstructions, plcFamily);
                AddInstructionToDictionary(communicationInstructions, dictionary);

                // Optional Instructions
                var optionalInstructions = libraryContentService.GetUnprofiledBasicTree(
                    ProfileCallbackForOptionalInstructions, plcFamily);
                AddInstructionToDictionary(optionalInstructions, dictionary);
            }

            return dictionary;
        }


        /// <summary>
        ///     Applies the instruction dictionary to the profile.
        /// </summary>
        /// <param name="coreObject">The core object to which to apply the instructions</param>
        /// <param name="instructionDictionary">Dictionary to apply to the active profile.</param>
        public void ApplyInstructionDictionaryToProfile(ICoreObject coreObject,
            IDictionary<string, IInstructionElement> instructionDictionary)
        {
            var instructionSet = coreObject.GetAttributeSet<IInstructionProfileAttributes>();
            instructionSet.ProfileData = ConvertInstructionDictionaryToCoreXmlBlob(instructionDictionary);
        }

        /// <summary>
        ///     Returns the instruction dictionary from the profile object.
        /// </summary>
        /// <param name="coreObject">The core object in which the instructions are</param>
        /// <returns>Dictionary which was loaded from the active profile.</returns>
        public IDictionary<string, IInstructionElement> GetInstructionDictionaryFromProfile(ICoreObject coreObject)
        {
            // Loading starts from the full library set and overlays the stored data. Instructions
            // added to the library after the profile was saved therefore appear with their tree's
            // default state.
            var dictionary = GetAllUnprofiledInstructions();

            var instructionSet = coreObject.GetAttributeSet<IInstructionProfileAttributes>();
            ApplyProfileToInstructionDictionary(instructionSet.ProfileData, dictionary);

            return dictionary;
        }


        /// <summary>
        ///     Attaches the object to its environment.
        /// </summary>
        protected override void Attach()
        {
            base.Attach();

            // The profile flagged as Default becomes active. If none is flagged, the active
            // profile stays null.
            ActiveProfile =
                GetProfiles()
                    .FirstOrDefault(profile => profile.GetAttributeSet<IInstructionProfileAttributes>().Default);
            // Subscribing happens after the active profile is set, so the initial assignment
            // raises no profile notifications.
            SubscribeToNotificationService();
        }

        /// <summary>
        ///     Detaches the object from its current environment.
        /// </summary>
        protected override void Detach()
        {
            // Unsubscribe before the base detaches, while the notification service can still be
            // reached.
            UnsubscribeFromNotificationService();

            base.Detach();
        }

        /// <summary>
        ///     Returns all instruction profile in the data base
        /// </summary>
        /// <returns>All instruction profiles</returns>
        private ICoreObject[] GetProfiles()
        {
            // With no open project there are no profiles, and an empty array is returned instead
            // of null.
            if ((CurrentCorePersistence?.ProjectContext?.EnvironmentRootObject == null) || !CurrentCorePersistence.IsOpen)
            {
                return new ICoreObject[] {};
            }

            using (var objects =
                CurrentCorePersistence.ProjectContext.EnvironmentRootObject.GetLinkedObjects("Folders",
                    GetLinkedObjectsFlags.Destination))
            {
                foreach (ICoreObject coreObject in objects)
                {
                    // Profiles are linked only below the folder named "CommonDataFolder"; the
                    // first such folder found is used.
                    if (coreObject.GetName() == "CommonDataFolder")
                    {
                        ICoreObjectCollection folders;
                        using (folders = coreObject.GetLinkedObjects(
                            Welrator.Lang.Model.Libraries.InstructionProfileData.InRelations
                                .FolderData2InstructionProfileData.Id,
                            GetLinkedObjectsFlags.Destination))
                        {
                            return folders.ToArray();
                        }
                    }
                }
            }

            return new ICoreObject[] {};
        }


        /// <summary>
        ///     Adds an instruction to the dictionary
        /// </summary>
        /// <param name="guiNodes">The instruction to add to the dictionary</param>
        /// <param name="instructionDictionary">The dictionary that contains instructions</param>
        private void AddInstructionToDictionary(IGuiNode[] guiNodes,
            PEDictionary<string, IInstructionElement> instructionDictionary)
        {
            foreach (var guiNode in guiNodes)
            {
                // If the guiNode is a structure node recure to get all elements
                if (guiNode is LibraryContentService.GuiStructureNode structureNode &&
                    (structureNode.Children != null) && (structureNode.Children.Length > 0))
                {
                    AddInstructionToDictionary(structureNode.Children, instructionDictionary);
                }
                else if (guiNode is LibraryContentService.GuiElementNode instruction && instruction.IsLibraryInstruction)
                {
                    // Adds the plc library instruction to the dictionary
                    var versionGuid = instruction.VersionGuid;
                    // The dictionary is keyed by version GUID alone, so the same instruction found
                    // under different families or trees collapses into one entry.
                    IInstructionElement newInstructionElement = new InstructionElement(InstructionElementTypes.PlcInstruction, instruction.Version, null, versionGuid, guiNode)
                        {
                            ProgramLanguages = instruction.ProgrammingLanguages
                        };
                    IInstructionElement oldInstructionElement = null;

                    if (instructionDictionary.TryGetValue(versionGuid, out oldInstructionElement))
                    {
                        newInstructionElement = DetermineProgramLanguage(oldInstructionElement, newInstructionElement);
                        if (newInstructionElement != null)
                        {
                            instructionDictionary[versionGuid] = newInstructionElement;
                        }
                    }
                    else
                    {
                        instructionDictionary.Add(versionGuid, newInstructionElement);
                    }
                }
            }
        }

        /// <summary>
        ///     Writes the implementations to profil
        /// </summary>
        /// <param name="implementations">The implementations</param>
        /// <param name="writer">The writer</param>
        private static void WriteImplementationsToXml(IList<IInstructionElement> implementations, XmlWriter writer)
        {
            foreach (var childImplementation in implementations)
            {
                writer.WriteStartElement("Implementation");

                writer.WriteAttributeString("InternalName", childImplementation.InternalName);
                writer.WriteAttributeString("BlockNumber", childImplementation.BlockNumber.ToString());

                if ((childImplementation.PlcFamilies != null) && (childImplementation.PlcFamilies.Count > 0))
                {
                    writer.WriteStartElement("PlcFamilies");
                    WritePlcFamilies(childImplementation.PlcFamilies, writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        ///     Writes the plc families to profil
        /// </summary>
        /// <param name="plcFamilies">The plc families</param>
        /// <param name="writer">The writer</param>
        private static void WritePlcFamilies(IList<string> plcFamilies, XmlWriter writer)
        {
            foreach (var childImplementation in plcFamilies)
            {
                writer.WriteStartElement("PlcFamily");

                writer.WriteAttributeString("Name", childImplementation);

                writer.WriteEndElement();
            }
        }


        /// <summary>
        ///     Compares the programming languages of an instruction that is in the dictionary and the new instruction, replaces the
        ///     instruction element (otherwise exception)
        /// </summary>
        /// <param name="oldInstructionElement">The instruction element that is in the dictionary</param>
        /// <param name="newInstructionElement">The instruction element which will maybe be added to the dictionary</param>
        /// <returns>The instruction element that should be stored in the dictionary</returns>
        private static IInstructionElement DetermineProgramLanguage(IInstructionElement oldInstructionElement,
            IInstructionElement newInstructionElement)
        {
            // When one version GUID occurs in several trees or PLC families, the element whose
            // best language ranks higher is kept. On equal rank the newer element wins.
            var maxOldPrio = GetInstructionPriority(oldInstructionElement);
            var maxNewPrio = GetInstructionPriority(newInstructionElement);

            // If the instruction in the dictionary has a higher priority return null
            if (maxOldPrio > maxNewPrio)
            {
                // Null tells the caller to keep the existing dictionary entry.
                return null;
            }

            // Remove the old instruction element from parents children to avoid ambiguity
            var parent = oldInstructionElement.Parent;
            if (parent?.Children != null)
            {
                if (parent.Children.Contains(oldInstructionElement))
                {
                    parent.Children.Remove(oldInstructionElement);
                }
            }

            // The check state carries over, so replacing an element never changes whether the
            // instruction is allowed.
            newInstructionElement.IsChecked = oldInstructionElement.IsChecked;
            return newInstructionElement;
        }

        /// <summary>
        ///     Gets the instruction priority (the highest priority of all alternative programming languages)
        /// </summary>
        /// <param name="instructionElement">The instruction element</param>
        /// <returns>The instruction with the highest priority</returns>
        private static int GetInstructionPriority(IInstructionElement instructionElement)
        {
            // Ranking is LAD 5, FBD 4, STL 3, BRIVOBEX 2, GRAPH 1. Example: {"BRIVOBEX","LAD"} gives 5. A
            // list with no known language, or no list at all, gives 0.
            var highestPrio = 0;
            var thisPrio = 0;

            if (instructionElement.ProgramLanguages != null)
            {
                foreach (var progLanguage in instructionElement.ProgramLanguages)
                {
                    switch (progLanguage)
                    {
                        case "LAD":
                            thisPrio = 5;
                            break;
                        case "FBD":
                            thisPrio = 4;
                            break;
                        case "STL":
                            thisPrio = 3;
                            break;
                        case "BRIVOBEX":
                            thisPrio = 2;
                            break;
                        case "GRAPH":
                            thisPrio = 1;
                            break;
                    }

                    // thisPrio is not reset on each pass. An unknown language after a known one
                    // repeats the earlier value, which still cannot lift the maximum above what
                    // was already seen.
                    if (thisPrio > highestPrio)
                    {
                        highestPrio = thisPrio;
                    }
                }
            }

            return highestPrio;
        }


        /// <summary>
        ///     Callback for profiling of basic instructions.
        /// </summary>
        /// <param name="element">The filter element with TreeType property</param>
        /// <returns>LCSFilterResults.LibraryContainer, if success. Otherwise LCSFilterResults.FilterOut</returns>
        /// <remarks>
        ///     This callback argeement follows the signature, which was defined in LCSDefines.FilterCallBack delegate
        /// </remarks>
        private static LCSFilterResults ProfileCallbackForBasicInstructions(IFilterElement element)
        {
            var retVal = LCSFilterResults.FilterOut;
            if (element.TreeType == "Basic Instructions")
            {
                // LibraryContainer includes the tree in the result; FilterOut excludes it.
                retVal = LCSFilterResults.LibraryContainer;
            }

            return retVal;
        }

        /// <summary>
        ///     Callback for profiling of extended instructions.
        /// </summary>
        /// <param name="element">The filter element with TreeType property</param>
        /// <returns>LCSFilterResults.LibraryContainer, if success. Otherwise LCSFilterResults.FilterOut</returns>
        /// <remarks>
        ///     This callback argeement follows the signature, which was defined in LCSDefines.FilterCallBack delegate
        /// </remarks>
        private static LCSFilterResults ProfileCallbackForExtendedInstructions(IFilterElement element)
        {
            var retVal = LCSFilterResults.FilterOut;
            if (element.TreeType == "Extended Instructions")
            {
                retVal = LCSFilterResults.LibraryContainer;
            }

            return retVal;
        }

        /// <summary>
        ///     Callback for profiling of technology instructions.
        /// </summary>
        /// <param name="element">The filter element with TreeType property</param>
        /// <returns>LCSFilterResults.LibraryContainer, if success. Otherwise LCSFilterResults.FilterOut</returns>
        /// <remarks>
        ///     This callback argeement follows the signature, which was defined in LCSDefines.FilterCallBack delegate
        /// </remarks>
        private static LCSFilterResults ProfileCallbackForTechnologyInstructions(IFilterElement element)
        {
            var retVal = LCSFilterResults.FilterOut;
            if (element.TreeType == "Technology")
            {
                retVal = LCSFilterResults.LibraryContainer;
            }

            return retVal;
        }

        /// <summary>
        ///     Callback for profiling of communication instructions.
        /// </summary>
        /// <param name="element">The filter element with TreeType property</param>
        /// <returns>LCSFilterResults.LibraryContainer, if success. Otherwise LCSFilterResults.FilterOut</returns>
        /// <remarks>
        ///     This callback argeement follows the signature, which was defined in LCSDefines.FilterCallBack delegate
        /// </remarks>
        private static LCSFilterResults ProfileCallbackForCommunicationInstructions(IFilterElement element)
        {
            var retVal = LCSFilterResults.FilterOut;
            if (element.TreeType == "Communication")
            {
                retVal = LCSFilterResults.LibraryContainer;
            }

            return retVal;
        }

        /// <summary>
        ///     Callback for profiling of optional instructions.
        /// </summary>
        /// <param name="element">The filter element with TreeType property</param>
        /// <returns>LCSFilterResults.LibraryContainer, if success. Otherwise LCSFilterResults.FilterOut</returns>
        /// <remarks>
        ///     This callback argeement follows the signature, which was defined in LCSDefines.FilterCallBack delegate
        /// </remarks>
        private static LCSFilterResults ProfileCallbackForOptionalInstructions(IFilterElement element)
        {
            var retVal = LCSFilterResults.FilterOut;
            if (element.TreeType == "Optional Instructions")
            {
                retVal = LCSFilterResults.LibraryContainer;
            }

            return retVal;
        }

        /// <summary>
        ///     Callback for profiling of instructions that cannot be categorized (information is in none of the tree types that are
        ///     included in the profiling).
        /// </summary>
        /// <param name="element">The filter element with TreeType property</param>
        /// <returns>LCSFilterResults.LibraryContainer, if success. Otherwise LCSFilterResults.FilterOut</returns>
        /// <remarks>
        ///     This callback argeement follows the signature, which was defined in LCSDefines.FilterCallBack delegate
        /// </remarks>
        private static LCSFilterResults ProfileCallbackForNotCategorizedInstructions(IFilterElement element)
        {
            var retVal = LCSFilterResults.FilterOut;
            // This list has to match the tree types of the other five callbacks. A new category
            // added there without being added here would be collected twice.
            if ((element.TreeType != "Communication")
                && (element.TreeType != "Basic Instructions")
                && (element.TreeType != "Technology")
                && (element.TreeType != "Extended Instructions")
                && (element.TreeType != "Optional Instructions"))
            {
                retVal = LCSFilterResults.LibraryContainer;
            }

            return retVal;
        }


        /// <summary>
        ///     Applies profile to the instruction dictionary.
        /// </summary>
        /// <param name="content">The profile desc.</param>
        /// <param name="instructionDictionary">The instruction dictionary which to apply the profile to.</param>
        private static void ApplyProfileToInstructionDictionary(CoreXmlBlob content,
            IDictionary<string, IInstructionElement> instructionDictionary)
        {
            using (var reader = content.GetXmlReader())
            {
                // The current instruction element is carried across reads. Implementation and
                // PlcFamily elements that follow an "I" element attach to that instruction until
                // the next "I" is read.
                IInstructionElement instructionElement = null;
                var actualPlcFamily = string.Empty;

                while (reader.Read())
                {
                    // Instruction element
                    if ((reader.Name == "I") && (reader.AttributeCount > 0))
                    {
                        // Profile XML uses short names: "I" is an instruction, "V" is its version
                        // GUID, and "C" is its checked state, "Y" or "N". These must stay in step
                        // with ConvertInstructionDictionaryToCoreXmlBlob.
                        var versionGuid = reader.GetAttribute("V");
                        if (!versionGuid.IsNullOrEmpty())
                        {
                            // A GUID stored in the profile but absent from the current library
                            // still gets an entry, with only its GUID and check state. Its stored
                            // setting is kept even though it cannot appear in the tree. The
                            // dictionary ignores case, so a GUID stored in another case finds the
                            // existing entry.
                            if (!instructionDictionary.TryGetValue(versionGuid, out instructionElement))
                            {
                                instructionElement = new InstructionElement {VersionGuid = versionGuid};
                                instructionDictionary.Add(instructionElement.VersionGuid, instructionElement);
                            }

                            var isChecked = reader.GetAttribute("C");
                            if (isChecked != null)
                            {
                                // Any value other than "Y" counts as unchecked. A missing "C"
                                // attribute leaves the check state the library tree gave the
                                // element.
                                instructionElement.IsChecked = isChecked == "Y" ? CheckState.Checked : CheckState.Unchecked;
                            }
                        }
                    }
                    // Implementation element
                    else if ((reader.Name == "Implementation") && (reader.NodeType == XmlNodeType.Element) &&
                             (instructionElement != null))
                    {
                        IInstructionElement implementationInstructionElement =
                            new InstructionElement(InstructionElementTypes.PlcImplementation);

                        var blockNumber = reader.GetAttribute("BlockNumber");
                        // The instruction element always came from or was added to this dictionary
                        // when the "I" element was read, so the implementation takes over the
                        // parent's check state.
                        if (instructionDictionary.ContainsKey(instructionElement.VersionGuid))
                        {
                            implementationInstructionElement.IsChecked = instructionElement.IsChecked;
                        }

                        implementationInstructionElement.InternalName = reader.GetAttribute("InternalName");
                        actualPlcFamily = implementationInstructionElement.InternalName;
                        // A missing or non-numeric BlockNumber leaves the implementation at the
                        // default number set by its constructor.
                        if (int.TryParse(blockNumber, out var temp))
                        {
                            implementationInstructionElement.BlockNumber = temp;
                        }

                        instructionElement.Children.Add(implementationInstructionElement);
                    }
                    else if ((reader.Name == "PlcFamily") && (instructionElement != null))
                    {
                        var plcFamily = reader.GetAttribute("Name");

                        if (plcFamily != null)
                        {
                            foreach (var child in instructionElement.Children)
                            {
                                if (child.InternalName == actualPlcFamily)
                                {
                                    ((InstructionElement) child).PlcFamilies.Add(plcFamily);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Converts the instruction dictionary to blob.
        /// </summary>
        /// <param name="instructionDictionary">The instruction dictionary.</param>
        /// <returns>A blob with instructions</returns>
        private static CoreXmlBlob ConvertInstructionDictionaryToCoreXmlBlob(
            IDictionary<string, IInstructionElement> instructionDictionary)
        {
            if (instructionDictionary is null)
            {
                throw new ArgumentNullException(nameof(instructionDictionary));
            }

            var content = new CoreXmlBlob();

            using (var writer = content.GetXmlWriter())
            {
                // The element names written here are the ones ApplyProfileToInstructionDictionary
                // looks for. Renaming one side alone silently drops the data on load.
                writer.WriteStartDocument();
                writer.WriteStartElement("Instructions");

                foreach (var instruction in instructionDictionary.Values)
                {
                    writer.WriteStartElement("I");
                    writer.WriteAttributeString("V", instruction.VersionGuid);
                    // "C" is always written explicitly, as "Y" or "N". On reading, the stored
                    // state then overrides whatever the library tree reports.
                    if (instruction.IsChecked == CheckState.Checked)
                    {
                        writer.WriteAttributeString("C", "Y");
                    }
                    else
                    {
                        writer.WriteAttributeString("C", "N");
                    }

                    // If the instruction is an IInstructionElement and it has children, fill the list with modified
                    // implementations amd plc families to store the values
                    if ((instruction.Children != null) && (instruction.Children.Count > 0))
                    {
                        var onlyModifiedImplementationsAndFamilies = new List<IInstructionElement>();
                        foreach (var childImplementation in instruction.Children)
                        {
                            // Only implementations whose number differs from their default are
                            // written. Example: DefaultBlockNumber 5 and BlockNumber 7 is stored;
                            // 5 and 5 is left out, which keeps the blob small and lets later
                            // default changes take effect.
                            if (childImplementation.DefaultBlockNumber != childImplementation.BlockNumber)
                            {
                                onlyModifiedImplementationsAndFamilies.Add(childImplementation);
                            }
                        }

                        // Only store implementation and plc family elements, if there are modifications
                        if (onlyModifiedImplementationsAndFamilies.Count > 0)
                        {
                            writer.WriteStartElement("Implementations");
                            WriteImplementationsToXml(onlyModifiedImplementationsAndFamilies, writer);
                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();
                    // "I" element
                }

                writer.WriteEndElement();
                // "Instructions" element
                writer.WriteEndDocument();
            }

            return content;
        }


        /// <summary>
        ///     Raises the icon change, so it can be proceeded correctly.
        /// </summary>
        private void RaiseIconChange()
        {
            // This reads the ActiveProfile getter, not the field, so nothing happens when there is
            // no active profile or profiling is unavailable.
            if (ActiveProfile is IBusinessLogicConnector connector)
            {
                if (connector.GetBusinessLogic(
                        "Siemens.Simatic.PlcLanguages.BlockLogic.InstructionProfileBusinessLogicFactory") is IServiceProvider serviceProvider)
                {
                    if (serviceProvider.GetService(typeof(IPropertyContainerExtender)) is
                        IPropertyContainerExtender extender)
                    {
                        // Setting the icon value to null invalidates the cached image. Whoever
                        // reads the property next has to work it out again from the current active
                        // state.
                        extender["Icon"].PropertyValue = (Image) null;
                    }
                }
            }
        }

        /// <summary>
        ///     Subscribes the object to the notification service.
        /// </summary>
        private void SubscribeToNotificationService()
        {
            if ((CurrentCorePersistence?.ProjectContext != null) && (NotificationService != null))
            {
                // Two subscriptions share one handler. UpdateBL and Write are told apart in
                // ProfileChanged by the notification type.
                m_NotificationIdUpdateBL = NotificationService.SubscribeNotification(NotificationType.UpdateBL,
                    ModelChangeTypes.Removed | ModelChangeTypes.Added | ModelChangeTypes.Changed |
                    ModelChangeTypes.Application, InstructionProfileData.TypeId, ProfileChanged);

                m_NotificationIdWrite = NotificationService.SubscribeNotification(NotificationType.Write,
                    ModelChangeTypes.Removed | ModelChangeTypes.Added | ModelChangeTypes.Changed |
                    ModelChangeTypes.Application, InstructionProfileData.TypeId, ProfileChanged);
            }
        }

        /// <summary>
        ///     Unsubscribes the object from the notification service.
        /// </summary>
        private void UnsubscribeFromNotificationService()
        {
            // Each id is reset to InvalidId after unsubscribing, so a second Detach does not
            // unsubscribe again.
            if (m_NotificationIdUpdateBL != NotificationId.InvalidId)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdUpdateBL);
                m_NotificationIdUpdateBL = NotificationId.InvalidId;
            }

            if (m_NotificationIdWrite != NotificationId.InvalidId)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdWrite);
                m_NotificationIdWrite = NotificationId.InvalidId;
            }
        }


        /// <summary>
        ///     Called when the instruction profile is changed.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="modelChangeTypes">Types of the model changes.</param>
        /// <param name="modelChanges">The model changes.</param>
        private void ProfileChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            const ModelChangeTypes dataReload = ModelChangeTypes.DataLoadFinished | ModelChangeTypes.DataLoadStarted |
                                                ModelChangeTypes.Cleared;


            // HasFlag with a combined value is true only when all three flags (DataLoadFinished,
            // DataLoadStarted and Cleared) are set together. A notification carrying just one of
            // them still goes on to the strategies below.
            if (modelChangeTypes.HasFlag(dataReload))
            {
                return;
            }

            // The id of the subscription that delivered this notification is handed on with the
            // changes.
            var notificationId = notificationType == NotificationType.UpdateBL
                ? m_NotificationIdUpdateBL
                : m_NotificationIdWrite;
            IInstructionProfileModelChanges instructionProfileModelChanges = new InstructionProfileModelChanges(
                CurrentCorePersistence.ProjectContext, modelChanges, notificationId);

            IInstructionProfileChanger profileChanger = new InstructionProfileChanger(
                IecplUtilitiesFacade.Instance, instructionProfileModelChanges, notificationType,
                SetActiveProfileCallback, ActiveProfileChangedOrModifiedCallback);

            // The three checks are independent. One notification carrying several flags runs the
            // delete, create and change strategies in that order.
            if (modelChangeTypes.HasFlag(ModelChangeTypes.Removed))
            {
                profileChanger.ProfileDeletedStrategy(ActiveProfile);
            }

            if (modelChangeTypes.HasFlag(ModelChangeTypes.Added))
            {
                profileChanger.ProfileCreatedStrategy(ActiveProfile);
            }

            if (modelChangeTypes.HasFlag(ModelChangeTypes.Changed))
            {
                profileChanger.ProfileAttributeChangedStrategy(ActiveProfile);
            }
        }

        /// <summary>
        ///     Callback that is called in case the active profile has changed or was modified.
        /// </summary>
        /// <param name="notificationType">The notification type.</param>
        private void ActiveProfileChangedOrModifiedCallback(NotificationType notificationType)
        {
            // Reset ActiveInstructionProfileDictionary to rebuild the dictionary
            m_ActiveInstructionProfileDictionary = null;

            var libraryService = ((IWorkingContextServiceFacade) WorkingContextExtensionFacade.Instance)
                .GetCommonService<VELVOTROLibraryServiceInternal>(WorkingContext);
            ProfileChangedHandler handler = new ProfileChangedHandler();
            // The last flag tells the library service whether this change arrived as a Write
            // notification rather than UpdateBL.
            libraryService.ProjectProfileChanged(CurrentCorePersistence.ProjectContext.EnvironmentRootObject, true,
                notificationType == NotificationType.Write, handler);
        }

        /// <summary>
        ///     Callback for notification handler to set the active instruction profile
        /// </summary>
        /// <param name="newInstrProfile">The new instruction profile.</param>
        private void SetActiveProfileCallback(ICoreObject newInstrProfile)
        {
            // Goes through the property setter, so the icon refresh and the library-scope guard
            // both apply.
            ActiveProfile = newInstrProfile;
        }
    }
}
