using System;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Utils;

namespace Siemens.Welrator.Hmi.Utah.Text;
/// <summary>
/// Lets each language combobox that uses this adapter decide its own preselected language, how a
/// selection is applied, and its help text. Each member receives the view data so it can read the
/// current language state.
/// </summary>
public interface ILanguageComboBoxAdapter
{
    /// <summary>
    /// Gets the language to be preselected in a language combobox, which uses this adapter.
    /// </summary>
    string GetLanguageToSelect(LanguageViewData languageViewData);

    /// <summary>
    /// Handles the selection of a language in a language combobox, which uses this adapter.
    /// </summary>
    void HandleLanguageSelection(LanguageViewData languageViewData, CultureInfoX language);

    /// <summary>
    /// Determines whether the language of the given action should be preselected in a language combobox,
    /// which uses this adapter.
    /// </summary>
    bool ShouldSelectItem(Action action);

    /// <summary>
    /// Gets the help key for the language combobox of this adapter.
    /// </summary>
    string GetHelpKey();

    /// <summary>
    /// Gets the help string for the language combobox of this adapter.
    /// </summary>
    string GetHelpString(LanguageViewData languageViewData);
}
