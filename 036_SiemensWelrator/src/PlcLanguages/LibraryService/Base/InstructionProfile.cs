/*
 * Wraps one newly created instruction profile and lets callers make it the active profile,
 * withdraw it, and switch single instructions on or off in it. Create calls the internal
 * constructor, which finds the common data folder, asks the business-logic service to create the
 * profile there, and then optionally calls Activate. The three services are loaded lazily from the
 * project working context's DLC manager on first use and cached in fields. Activate and Deactivate
 * keep _isActivated in step with the business logic's ActiveProfile. The instruction methods read
 * the instruction tree from the visualisation service, change one check state and write the whole
 * tree back to the profile.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Base
{
    /// <summary>
    /// class InstructionProfile. Helper class to encapsulate the logic for instruction profile.
    /// </summary>
    public sealed class InstructionProfile
    {
        #region public methods
        /// <summary>
        /// Creates an instance of encapsulating class InstructionProfile.
        /// </summary>
        /// <param name="corePersistence">An ICorePersitence instance.</param>
        /// <param name="projectWorkingContext">A project working context.</param>
        /// <param name="activated">Flag to indicate if the profile should be activated. </param>
        public static InstructionProfile Create(ICorePersistence corePersistence, IWorkingContext projectWorkingContext, bool activated = true)
        {
            // Construction already creates the profile object, so a profile exists even when
            // activated is false; it is just not made active.
            var profile = new InstructionProfile(corePersistence, projectWorkingContext);
            if (activated)
            {
                profile.Activate();
            }
            return profile;
        }

        /// <summary>
        /// Activate the instruction profile.
        /// </summary>
        public void Activate()
        {
            // Repeated calls do nothing, so ActiveProfile is written at most once until Deactivate
            // clears the flag.
            if (this._isActivated)
            {
                return;
            }

            this.BusinessLogic.ActiveProfile = this.CurrentInstructionProfile;
            this._isActivated = true;
        }

        /// <summary>
        /// Deactivate the instruction profile.
        /// </summary>
        public void Deactivate()
        {
            if (!this._isActivated)
            {
                return;
            }

            // With no current profile the flag is left unchanged. Otherwise ActiveProfile is
            // cleared only when the profile's attribute set marks it as Default, and that mark is
            // reset to false first. A profile that is not marked Default stays active in the
            // business logic.
            if (this.CurrentInstructionProfile != null)
            {
                var iia = this.CurrentInstructionProfile.GetAttributeSet(typeof(IInstructionProfileAttributes)) as IInstructionProfileAttributes;
                if (iia != null && iia.Default)
                {
                    iia.Default = false;
                    this.BusinessLogic.ActiveProfile = null;
                }
                // The flag is recomputed from the business logic rather than set to false. It
                // stays true while ActiveProfile still refers to this profile, for example when
                // the attribute set was missing or Default was already false.
                this._isActivated = Equals(BusinessLogic.ActiveProfile, CurrentInstructionProfile);
            }
        }

        /// <summary>
        /// Deactivate the instruction.
        /// </summary>
        /// <param name="target">Programming language "CFC", "STL", "LAD" or "BRIVOBEX".</param>
        /// <param name="instructionName">The name of the instruction.</param>
        /// <param name="language">The programming language.</param>
        public void DeactivateInstruction(string target, string instructionName, ProgrammingLanguage language)
        {
            // Keys compare case-insensitively. The visualisation service fills this dictionary
            // with the instruction elements for the target and for the language's enum name.
            var tempDict = new PEDictionary<string, IInstructionElement>(StringComparer.OrdinalIgnoreCase);
            this.VisualisationService.GetViewRootInstructionElement(target, language.ToString(), tempDict);
            // If no element is named instructionName, nothing changes, and the unmodified tree is
            // still applied to the profile.
            SetInstructionValue(instructionName, tempDict, CheckState.Unchecked);
            this.ProfileService.ApplyInstructionDictionaryToProfile(this.CurrentInstructionProfile, tempDict);
        }

        /// <summary>
        /// Activate the instruction.
        /// </summary>
        /// <param name="target">Programming language "CFC", "STL", "LAD" or "BRIVOBEX".</param>
        /// <param name="instructionName">The name of the instruction.</param>
        /// <param name="language">The programming language.</param>
        public void ActivateInstruction(string target, string instructionName, ProgrammingLanguage language)
        {
            // Same sequence as DeactivateInstruction but with Checked; the whole dictionary is
            // applied, not only the changed element.
            var tempDict = new PEDictionary<string, IInstructionElement>(StringComparer.OrdinalIgnoreCase);
            this.VisualisationService.GetViewRootInstructionElement(target, language.ToString(), tempDict);
            SetInstructionValue(instructionName, tempDict, CheckState.Checked);
            this.ProfileService.ApplyInstructionDictionaryToProfile(this.CurrentInstructionProfile, tempDict);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Arguments are checked before any service is touched, because BusinessLogic and
        /// CommonFolder both dereference the stored fields.
        /// </summary>
        internal InstructionProfile(ICorePersistence corePersistence, IWorkingContext projectWorkingContext)
        {
            if (corePersistence == null)
            {
                throw new ArgumentNullException("corePersistence");
            }
            if (projectWorkingContext == null)
            {
                throw new ArgumentNullException("projectWorkingContext");
            }

            m_corePersistence = corePersistence;
            m_projectWorkingContext = projectWorkingContext;
            _isActivated = false;

            // This first use of BusinessLogic and CommonFolder loads the DLC and searches for the
            // folder. A null result aborts construction, so CurrentInstructionProfile is never
            // null on a constructed instance.
            m_currentInstructionProfile = this.BusinessLogic.CreateNewProfile(this.CommonFolder);
            if (m_currentInstructionProfile == null)
            {
                throw new InvalidOperationException("failed to create instruction profile");
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Takes the first element whose Name equals instructionName using the case-sensitive ==
        /// comparison, not the dictionary's case-insensitive key rule. Only that element's
        /// IsChecked is set.
        /// </summary>
        private static void SetInstructionValue(string instructionName, System.Collections.Generic.IDictionary<string, IInstructionElement> tempDict, CheckState checkState)
        {
            var ie = tempDict.Values.FirstOrDefault(t => t.Name == instructionName);
            if (ie != null)
            {
                ie.IsChecked = checkState;
            }
        }
        #endregion

        #region properties
        #region used dlc's
        private IInstructionProfileBusinessLogic BusinessLogic
        {
            get
            {
                if (this.m_BusinessLogic == null)
                {
                    // The loaded service object is not cast to the interface. It is wrapped in a
                    // reflection adapter that reaches its CreateNewProfile and ActiveProfile
                    // members by name.
                    var bl = this.m_projectWorkingContext.DlcManager.Load(m_DLCInstructionProfileServiceName);
                    this.m_BusinessLogic = new InstructProfileUsingReflection(bl);
                }
                return this.m_BusinessLogic;
            }
        }

        internal IInstructionProfileVisualisationService VisualisationService
        {
            get
            {
                // Loaded on first access and then cached; the cast throws InvalidCastException if
                // the loaded service does not implement the interface.
                return this.m_VisualisationService ??
                       (this.m_VisualisationService =
                        (IInstructionProfileVisualisationService)m_projectWorkingContext.DlcManager.Load(m_DLCVisualisationServiceName));
            }
        }

        internal IInstructionProfileService ProfileService
        {
            get
            {
                return this.m_ProfileService ?? (this.m_ProfileService = (IInstructionProfileService)m_projectWorkingContext.DlcManager.Load(m_DLCInstructionProfileServiceName));
            }
        }

        #endregion
        internal ICoreObject CommonFolder
        {
            get
            {
                if (this.m_commonFolder == null)
                {
                    ICoreObject folderObject = null;
                    // Scans the environment root's linked folders for the first one named exactly
                    // CommonDataFolder. If none is found the field stays null, so the search runs
                    // again on the next access and null is returned again.
                    using (ICoreObjectCollection co = this.m_corePersistence.ProjectContext.EnvironmentRootObject.GetLinkedObjects("Siemens.Automation.DomainModel.FolderParentData.Folders"))
                    {
                        for (int i = 0; i < co.Count; i++)
                        {
                            ICoreObject candidateFolder = co[i];
                            if (candidateFolder.GetName() == "CommonDataFolder")
                            {
                                folderObject = candidateFolder;
                                break;
                            }
                        }
                    }

                    this.m_commonFolder = folderObject;
                }

                return this.m_commonFolder;
            }
        }

        internal ICoreObject CurrentInstructionProfile
        {
            get { return this.m_currentInstructionProfile; }
        }
        #endregion

        #region private data
        /// <summary>
        /// Changes only in Activate and Deactivate, so it is not updated when ActiveProfile is
        /// changed elsewhere.
        /// </summary>
        private bool _isActivated;

        private const string m_DLCVisualisationServiceName = "Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileVisualisationService";
        private const string m_DLCInstructionProfileServiceName = "Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService";

        private IInstructionProfileBusinessLogic m_BusinessLogic = null;
        private IInstructionProfileVisualisationService m_VisualisationService = null;
        private IInstructionProfileService m_ProfileService = null;

        private ICoreObject m_commonFolder = null;
        private ICoreObject m_currentInstructionProfile = null;

        private readonly ICorePersistence m_corePersistence;
        private readonly IWorkingContext m_projectWorkingContext;
        #endregion
    }
}
