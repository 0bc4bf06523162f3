using System;

namespace Siemens.Welrator.PlcLanguages.Platform
{
    /// <summary>
    /// The change of a load condition the user made in the load dialog: the condition's name and the entry chosen in its
    /// selection box.
    /// </summary>
    public class LoadConditionModifiedArgs : Siemens.Automation.DomainServices.LoadConditionModifiedBaseArgs
    {
        /// <summary>The name of the load condition changed.</summary>
        public string ConditionName { get; set; }

        /// <summary>The index of the entry chosen in the condition's selection box.</summary>
        public int SelectedComboBoxItem { get; set; }
    }
}
