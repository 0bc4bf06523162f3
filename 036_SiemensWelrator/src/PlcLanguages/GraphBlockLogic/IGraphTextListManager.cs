using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Manages the block's multilingual step, transition and alarm text lists, keyed by step or
    /// transition number.
    /// </summary>
    public interface IGraphTextListManager
    {
        /// <summary>
        /// Create the three texts needed for Graph extraction for block
        /// </summary>
        /// <param name="addDefaultEntries">For export reasons it makes sense to first initialize text lists with emptys texts and later after txt import add mandatory entries (-> false). <remarks>Mandatory textitems is repaired before compiling by GraphTextListManager._EnsureTheExistenceOfMandatoryTextItems</remarks></param>
        /// <returns>Returns information about if new text lists were added.</returns>
        bool CreateTextLists(bool addDefaultEntries);

        /// <summary>
        /// Is used to add default entries or performs rearrangement of entries when a new step is added
        /// </summary>
        /// <param name="stepNumber">StepNumber of the new added step</param>
        void OnStepAdded(int stepNumber, string stepName, bool disableEmptyStepNamesCheck = false);

        /// <summary>
        /// Is used to perform rearrangements of entries when a step is deleted
        /// </summary>
        /// <param name="stepNumber">Step number of the deleted step</param>
        void OnStepDeleted(int stepNumber);

        /// <summary>
        /// Is used to perform rearrangements of entries when a step is renumbered
        /// </summary>
        /// <param name="oldNumber">Old number of the renumbered step</param>
        /// <param name="newNumber">New number of the renumbered step</param>
        void OnStepRenumbered(int oldNumber, int newNumber);

        /// <summary>
        /// Called after a rename so the name text lists follow the step; old and new names are both
        /// given.
        /// </summary>
        void OnStepRenamed(int stepNumber, string oldName, string newName);

        /// <summary>
        /// Transition counterparts of the step handlers; call each in step with the matching change
        /// to the sequence.
        /// </summary>
        void OnTransitionAdded(int transitionNumber, string transitionName);

        void OnTransitionDeleted(int transitionNumber);

        /// <summary>
        /// For bulk renumbering prefer UpdateTransitionTextListsAfterRenumbering, which takes the
        /// whole old-to-new map at once.
        /// </summary>
        void OnTransitionRenumbered(int oldNumber, int newNumber);

        void OnTransitionRenamed(int transitionNumber, string oldName, string newName);

        /// <summary>
        /// Gets the alarm- or errortextitem based on default culture
        /// </summary>
        /// <param name="stepNumber">Step number of the element line that the alarm textitem is used for</param>
        /// <returns>The alarm string or error string</returns>
        string GetSupervisionAlarmText(int stepNumber);

        /// <summary>
        /// Interlock counterpart of GetSupervisionAlarmText, also using the default culture.
        /// </summary>
        string GetInterlockAlarmText(int stepNumber);

        /// <summary>
        /// Returns the texts for all cultures, where the single-string getter returns only the
        /// default culture.
        /// </summary>
        Dictionary<CultureInfo, string> GetSupervisionAlarmTextDictionary(int stepNumber);

        Dictionary<CultureInfo, string> GetInterlockAlarmTextDictionary(int stepNumber);

        /// <summary>
        /// Core text access, needed where callers bind to the text object rather than copy its
        /// value.
        /// </summary>
        ICoreText GetInterlockAlarmCoreText(int stepNumber);

        ICoreText GetSupervisionAlarmCoreText(int stepNumber);

        ICoreTextDataAccess GetInterlockAlarmCoreTextDataAccess(int stepNumber);

        ICoreTextDataAccess GetSupervisionAlarmCoreTextDataAccess(int stepNumber);

        /// <summary>
        /// Sets the text for an alarm with the given stepnumber
        /// </summary>
        /// <param name="stepNumber">Step number of the element line that the alarm textitem is used for</param>
        /// <param name="text">The text the represents the content of the textitem</param>
        void SetSupervisionAlarmText(int stepNumber, string text);

        /// <summary>
        /// Interlock counterpart of SetSupervisionAlarmText for the single text.
        /// </summary>
        void SetInterlockAlarmText(int stepNumber, string text);

        /// <summary>
        /// Set all texts of culture dictionary for the current supervision text item with the given step number.
        /// </summary>
        /// <param name="stepNumber">The step number.</param>
        /// <param name="texts">The culture dictionary.</param>
        void SetSupervisionAlarmText(int stepNumber, IDictionary<CultureInfo, string> texts);

        /// <summary>
        /// Set all texts of culture dictionary for the current interlock text item with the given step number.
        /// </summary>
        /// <param name="stepNumber">The step number.</param>
        /// <param name="texts">The culture dictionary.</param>
        void SetInterlockAlarmText(int stepNumber, IDictionary<CultureInfo, string> texts);

        /// <summary>
        /// Is required to feed the relevant textList entry to the GraphTextListManager to allow
        /// property changed callbacks when the text is changed
        /// </summary>
        /// <remarks>
        /// Reset any callback is necessary
        /// </remarks>
        /// <param name="stepNumber">Identification of the alarm element line</param>
        /// <param name="isSupervision">Boolean value to decide which alarm type needs to be done</param>
        void SelectedStepNumberWhichIsWatchedForTextChanges(int stepNumber, bool isSupervision);

        /// <summary>
        /// Generate the ifr xml string which can be used in other ifr export functions.
        /// </summary>
        /// <param name="culturesForDownload"> List of cultures which should be exported in IFR string. </param>
        string GetIfrXmlForTextLists(IList<CultureInfo> culturesForDownload);

        /// <summary>
        /// Create the textlists for the ifr text list xml.
        /// </summary>
        /// <param name="ifr">String, which represents IFR textlist xml.</param>
        void CreateTextListsForIfrXml(string ifr);

        /// <summary>
        /// Gets fired when eg the watched supervision alarm/interlock text was changed
        /// </summary>
        event EventHandler WatchedCoreTextChanged;

        /// <summary>
        /// Updates the step texts lists of supervisions, interlocks and step names for missing steps and added steps
        /// after a renumbering task.
        /// </summary>
        /// <param name="oldToNewStepNumbers">key = oldStep Number, value = newStepNumber</param>
        void UpdateStepTextListsAfterRenumbering(Dictionary<int, int> oldToNewStepNumbers);

        /// <summary>
        /// Updates the transition texts lists of transition names and transition missing transition numbers
        /// after a renumbering task.
        /// </summary>
        /// <param name="oldToNewTransitionNumbers">key = oldStep Number, value = newStepNumber</param>
        void UpdateTransitionTextListsAfterRenumbering(Dictionary<int, int> oldToNewTransitionNumbers);

        /// <summary>
        /// Gets the step names text list name.
        /// </summary>
        /// <value>
        /// The name of the step names text list.
        /// </value>
        string StepNamesTextListName { get; }

        /// <summary>
        /// Gets the name of the sup text list.
        /// </summary>
        /// <value>
        /// The name of the sup text list.
        /// </value>
        string SupTextListName { get; }

        /// <summary>
        /// Gets the name of the il text list.
        /// </summary>
        /// <value>
        /// The name of the il text list.
        /// </value>
        string IlTextListName { get; }

        /// <summary>
        /// Used for external XML export; AdaptTextlistsAfterExternalXmlImport handles the matching
        /// import side.
        /// </summary>
        void WriteAdditionalTextlistDataToAddInfosExternalXml(XmlWriter xmlWriter);

        void AdaptTextlistsAfterExternalXmlImport();

        /// <summary>
        /// Gets the event forwarder used for property changed events of the lists multilanguage step names 
        /// </summary>
        /// <value>
        /// The text list event forwarder.
        /// </value>
        IGraphTextListEventForwarder TextListEventForwarder { get; }

        #region Methods:

        /// <summary>
        /// Returns the name in the current editing culture only, not all cultures.
        /// </summary>
        string GetMultilingualStepNameForCurrentEditingCulture(int stepNumber);

        /// <summary>
        /// Takes a transition number, despite the parameter name.
        /// </summary>
        string GetMultilingualTransitionNameForCurrentEditingCulture(int stepNumber);

        /// <summary>
        /// Improved the block text list handling, e.g. copy the foreign language infos to the new multi language step names text list
        /// </summary>
        void UpgradeBlockTextLists();

        /// <summary>
        /// Gets the name of supervision settings text list, e.g. for ActionQuality3
        /// </summary>
        /// <param name="defaultName">Default name, if ActionQuality3 textlists are not present</param>
        string GetNameOfSupervisionSettingsTextlist(string defaultName);

        /// <summary>
        /// With repair false this only reports; with true it may change IDs.
        /// </summary>
        bool CheckIfTextlistIdsAreValid(bool repair);

        #endregion Methods
    }
}
