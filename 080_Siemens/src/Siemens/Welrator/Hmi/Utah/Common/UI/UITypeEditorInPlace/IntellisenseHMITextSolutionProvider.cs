/*
 * Offers HMI texts whose text in the current editing language starts with the typed string. A
 * non-empty filter builds a filter expression from the language column, a LIKE prefix pattern and
 * text-type criteria, and then either updates the cached text collection or requests a new one
 * sorted by that column. After each change, consecutive repeated texts are collapsed into
 * filteredList when the collection has fewer than 200 entries. Counting and lookup prefer
 * filteredList and fall back to the raw collection. An empty filter disposes the collection and
 * gives no solutions.
 */
#region Using directives

using System;
using System.Collections;
using ComponentModel = System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Database.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using Text = Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Implementations;

#endregion

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace {
    #region IntellisenseHMITextSolutionProvider

public class IntellisenseHMITextSolutionProvider : IntellisenseBaseSolutionProvider {
    /// <summary>
    /// Kept across filter changes while the type matches; only its filter string is replaced.
    /// </summary>
    private IHmiObjectCollection autoCompletionHMIObjectCollection = null;

    /// <summary>
    /// Collections at or above this size are not de-duplicated; the raw collection is served
    /// instead.
    /// </summary>
    private const int MaxCollectionCountFilterLimit = 200;

    /// <summary>
    /// These are the names of the three system warning text types. They are matched all together
    /// when a property targets TextTypeId.All and excluded when it targets none of them.
    /// </summary>
    private static string[] messageTextTypes = new string [] { 
        Enum.GetName (typeof (TextTypeId), TextTypeId.SystemWarningTextSingleLine),
        Enum.GetName (typeof (TextTypeId), TextTypeId.SystemWarningTextMultiLine),
        Enum.GetName (typeof (TextTypeId), TextTypeId.SystemWarningTextGroup)
    };

    #region private members

    /// <summary>
    /// When this list is non-null it takes precedence over the collection in both counting and
    /// lookup.
    /// </summary>
    private ArrayList filteredList = null;

    #endregion


    /// <summary>
    /// Updates the collection of HMI-Texts matching the given filterstring.
    /// </summary>
    /// <param name="managerHost">The manager host.</param>
    /// <param name="newFilterString">The new filterstring.</param>
    private void UpdateSolutionCollection(IManagerHost managerHost, string newFilterString) {
        // Without a language manager nothing is updated, and the collection from the previous
        // change stays as it was.
        var textLanguageManger = managerHost[TypeResolver.TextLanguage] as IProjectLanguageManager;

        if (textLanguageManger != null) {
            // The trailing space lets this prefix serve both the filter and the sort. For language
            // number 2, for example, it gives "Language2 LIKE ..." here and "Language2 ASC" below.
            String currentLangNumStr = String.Format("Language{0} ", textLanguageManger.EditingLanguage.LanguageNumber);
            // The inner quoting escapes the user input, with double underscores treated as
            // escaped. The appended "%" makes it a prefix match, and the outer quoting turns the
            // whole pattern into one literal.
            String filterString = currentLangNumStr + "LIKE " +
                                  SqlHelper.QuoteSqlString(
                                      SqlHelper.QuoteSqlString(newFilterString,
                                          SqlHelper.SqlStringQuoteOptions.DoubleUnderscoreAsEscaped) + "%", false);
            // ExtendFilterString returns either an empty string or criteria that begin with "AND",
            // so the space inserted here keeps the expression well formed.
            filterString = (filterString + " " + ExtendFilterString(managerHost));
            IHmiObjects hmiObjectsMngr = null;
            Type reqCompType = RequestedCompletionType();

            // The sort order set at creation is kept; only the filter changes.
            if (autoCompletionHMIObjectCollection != null && autoCompletionHMIObjectCollection.HmiType == reqCompType) {
                autoCompletionHMIObjectCollection.MemberSelector.FilterString = filterString;
            }
            else {
                if (autoCompletionHMIObjectCollection != null) {
                    autoCompletionHMIObjectCollection.Dispose();
                    autoCompletionHMIObjectCollection = null;
                }

                if (null != reqCompType) {
                    hmiObjectsMngr = managerHost[reqCompType];
                    if (hmiObjectsMngr != null && textLanguageManger != null) {
                        // Sorting ascending on the editing-language column is what
                        // FilterMultiStrings relies on when it compares neighbours.
                        MemberSelector mapMemberSelector = Selector.Create(filterString,
                            (currentLangNumStr + "ASC"));

                        autoCompletionHMIObjectCollection =
                            hmiObjectsMngr.GetHmiObjectCollection(null, mapMemberSelector);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Remove all HMI-texts that contains several entrys of the same string.
    /// </summary>
    /// <param name="list">Entire HMI-Text Output List</param>
    /// <returns>Filtered HMI-Text List</returns>
    private ArrayList FilterMultiStrings(IHmiObjectCollection list) {
        ArrayList filteredList = null;

        // Returns null for a null collection or one with 200 or more entries; callers then fall
        // back to the raw collection.
        if ((list != null) && list.Count < MaxCollectionCountFilterLimit) {
            filteredList = new ArrayList();
            Text.IHmiText hmiTextPreview = null;

            for (int i = 0; i < list.Count; i++) {
                bool addText = true;
                Text.IHmiText hmiTextCurrent = list[i] as Text.IHmiText;

                // Each text is compared only with the one before it, so only neighbouring repeats
                // are removed. For example, "Motor", "Motor", "Pump" becomes "Motor", "Pump". The
                // length test is a cheap check before the full comparison.
                if (hmiTextPreview != null && hmiTextCurrent != null &&
                    hmiTextPreview.Text.Length == hmiTextCurrent.Text.Length &&
                    hmiTextPreview.Text.CompareTo(hmiTextCurrent.Text) == 0) {
                    addText = false;
                }

                if (addText) {
                    filteredList.Add(list[i]);
                }

                // The previous text advances even when the current entry is dropped, so a run of
                // any length collapses to one entry. A non-text entry is always kept and breaks
                // the run.
                hmiTextPreview = hmiTextCurrent;
            }
        }

        return filteredList;
    }

    /// <summary>
    /// Called if the current filterstring changes.
    /// </summary>
    /// <param name="newFilterString">The new filterstring.</param>
    protected override void OnFilterStringChanged(string newFilterString) {
        // Queries run only for a non-empty filter; an empty or null filter drops the collection,
        // so no texts are suggested.
        if (null != newFilterString && 0 < newFilterString.Length) {
            IContext iContext = IContext as IContext;
            if (iContext != null) {
                var managerHost = iContext.GetService(typeof (IManagerHost)) as IManagerHost;
                if (managerHost != null) {
                    try {
                        UpdateSolutionCollection(managerHost, newFilterString);
                    }
                    catch (Exception e) {
                        ErrorService.AddMessageToLogFile(this, e);
                        if (autoCompletionHMIObjectCollection != null) {
                            autoCompletionHMIObjectCollection.Dispose();
                            autoCompletionHMIObjectCollection = null;
                        }
                    }
                }
            }
            else {
                if (autoCompletionHMIObjectCollection != null) {
                    autoCompletionHMIObjectCollection.Dispose();
                    autoCompletionHMIObjectCollection = null;
                }
            }
        }
        else if (autoCompletionHMIObjectCollection != null) {
            autoCompletionHMIObjectCollection.Dispose();
            autoCompletionHMIObjectCollection = null;
        }

        // The de-duplicated list is rebuilt after every change from the collection as it now
        // stands; when the collection is null it stays null and the count is 0.
        if (filteredList != null) {
            filteredList.Clear();
            filteredList = null;
        }

        try {
            this.filteredList = FilterMultiStrings(autoCompletionHMIObjectCollection);
        }
        catch (Exception e) {
            ErrorService.AddMessageToLogFile(this, e);
            this.filteredList = null;
        }

        OnSolutionsAvailable();
    }

    protected override void OnCompletionTypeChanged(Type newType) {
        // Disposing here stops the next filter change from reusing a collection built for the
        // previous type.
        if (autoCompletionHMIObjectCollection != null) {
            autoCompletionHMIObjectCollection.Dispose();
            autoCompletionHMIObjectCollection = null;
        }
    }

    protected override void OnTypeDescriptorContextChanged(ComponentModel.ITypeDescriptorContext newTypeDescriptorContext) {
        // Disposing here stops the next filter change from reusing a collection built for the
        // previous context.
        if (autoCompletionHMIObjectCollection != null) {
            autoCompletionHMIObjectCollection.Dispose();
            autoCompletionHMIObjectCollection = null;
        }
    }

    /// <summary>
    /// Abstract method for getting the number of elements in the list of solutions.
    /// </summary>
    protected override int DoGetSolutionCount() {
        int resultCount = 0;

        if (filteredList != null) {
            resultCount = filteredList.Count;
        }
        else if (autoCompletionHMIObjectCollection != null) {
            try {
                resultCount = autoCompletionHMIObjectCollection.Count;
            }
            catch {
                autoCompletionHMIObjectCollection.Dispose();
                autoCompletionHMIObjectCollection = null;
                resultCount = 0;
            }
        }

        return resultCount;
    }


    /// <summary>
    /// This method returns the solution-string.
    /// </summary>
    /// <returns>The solution.</returns>
    protected override IAutoCompleteSolution DoGetSolution(int indexOfSolution) {
        // The bound comes from the same source that the lookup below uses, so the index refers to
        // filteredList whenever that list exists.
        if (0 <= indexOfSolution && indexOfSolution < DoGetSolutionCount()) {
            if (filteredList != null) {
                return new IntellisenseHMITextSolution((IHmiObject) filteredList[indexOfSolution]);
            }
            else {
                return new IntellisenseHMITextSolution(autoCompletionHMIObjectCollection[indexOfSolution]);
            }
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Returns text-type criteria that start with "AND", or an empty string when there is no
    /// instance, no property descriptor, no current value, or an error occurs.
    /// </summary>
    private string ExtendFilterString(IManagerHost managerHost) {
        string textTypeFilterString = String.Empty;

        if (typeDescriptorContext != null) {
            if (typeDescriptorContext.Instance != null) {
                if (typeDescriptorContext.PropertyDescriptor != null) {
                    try {
                        Object currentPropertyValue = typeDescriptorContext.PropertyDescriptor.GetValue(typeDescriptorContext.Instance);
                        if (currentPropertyValue != null) {
                            String textTypeCriteria = null;
                            Text.IHmiText hmiTextInstance = null;
                            // The current text is taken either directly from the property value
                            // or, for a handle to an HMI text, resolved through the manager host.
                            if (currentPropertyValue is Text.IHmiText) {
                                hmiTextInstance = (Text.IHmiText) (currentPropertyValue);
                            }
                            else if (currentPropertyValue is HmiObjectHandle) {
                                var hohInstance = (HmiObjectHandle) (currentPropertyValue);
                                if (managerHost != null && (typeof (Text.IHmiText) == hohInstance.HmiType)) {
                                    hmiTextInstance = hohInstance.GetHmiBaseObject(managerHost) as Text.IHmiText;
                                }
                            }

                            TextObjectPropertiesAttribute textObjPropAttr = typeDescriptorContext.PropertyDescriptor.Attributes[typeof(TextObjectPropertiesAttribute)] as TextObjectPropertiesAttribute;
                            // The type of the existing text wins over the property's attribute, so
                            // suggestions match the text already assigned.
                            if (hmiTextInstance != null) {
                                textTypeCriteria = "TextType = '" + hmiTextInstance.TextType + "'";
                            }
                            else {
                                try {
                                    if (textObjPropAttr != null) {
                                        if (textObjPropAttr.TextTypeId == (int)TextTypeId.All) {
                                            // For TextTypeId.All this builds
                                            // (TextType='SystemWarningTextSingleLine' OR
                                            // TextType='SystemWarningTextMultiLine' OR
                                            // TextType='SystemWarningTextGroup').
                                            textTypeCriteria = "(";
                                            for (int i = 0; i < messageTextTypes.Length; ++i) {
                                                textTypeCriteria += ("TextType='" + messageTextTypes[i] + "'");
                                                if (i < messageTextTypes.Length - 1)
                                                    textTypeCriteria += " OR ";
                                            }
                                            textTypeCriteria += ")";
                                        }
                                        else {
                                            textTypeCriteria =
                                                "TextType = '" + Enum.GetName(typeof (TextTypeId), textObjPropAttr.TextTypeId) + "'";
                                        }
                                    }
                                }
                                catch (Exception) {
                                    textTypeCriteria = null;
                                }
                            }

                            // No leading space is added here; the caller inserts one before this
                            // string.
                            if (textTypeCriteria != null && string.Empty != textTypeCriteria) {
                                textTypeFilterString = ("AND " + textTypeCriteria);
                            }

                            // Properties that target system warning texts are also filtered on the
                            // IsSystemMessageText flag, set to 1 when the edited instance is a
                            // system message and to 0 otherwise.
                            if ((textObjPropAttr != null) && ((textObjPropAttr.TextTypeId == (int)TextTypeId.All) || 
                                (textObjPropAttr.TextTypeId == (int)TextTypeId.SystemWarningTextSingleLine) || 
                                (textObjPropAttr.TextTypeId == (int)TextTypeId.SystemWarningTextMultiLine) || 
                                (textObjPropAttr.TextTypeId == (int)TextTypeId.SystemWarningTextGroup))) {
                                if (TypeResolver.IsSystemMessage(typeDescriptorContext.Instance.GetType())) {
                                    textTypeFilterString += " AND (IsSystemMessageText = 1)";
                                } else {
                                    textTypeFilterString += " AND (IsSystemMessageText = 0)";
                                }
                            } else {
                                // Exclude system message texts from autocompletion candidates
                                textTypeCriteria = "(";
                                for (int i = 0; i < messageTextTypes.Length; ++i) {
                                    textTypeCriteria += ("(NOT (TextType='" + messageTextTypes[i] + "'))");
                                    if (i < messageTextTypes.Length - 1)
                                        textTypeCriteria += " AND ";
                                }
                                textTypeCriteria += ")";
                                textTypeFilterString = textTypeFilterString + " AND " + textTypeCriteria;
                            }
                        }
                    }
                    catch (Exception e) {
                        ErrorService.AddMessageToLogFile(this, e);
                        textTypeFilterString = String.Empty;
                    }
                }
            }
        }

        return textTypeFilterString;
    }

    /// <summary>
    /// Always the text object type, so the reuse check in UpdateSolutionCollection passes whenever
    /// a collection exists.
    /// </summary>
    protected override Type RequestedCompletionType() {
        return TypeResolver.TextObject;
    }
}

#endregion
}
