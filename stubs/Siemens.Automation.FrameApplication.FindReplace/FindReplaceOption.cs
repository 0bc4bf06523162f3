// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace enum FindReplaceOption, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public enum FindReplaceOption
    {
        All,
        Regex,
        BlockFind,
        FindInFoldedCode,
        Direction,
        Scope,
        Case,
        FindInHiddenText,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FindInHiddenTexts = 8,
        FindInSubstructures = 9,
        MatchAsIs = 10,
        MatchCase = 11,
        MatchWholeWord_WholeWordsOnly = 12,
        SearchScope = 13,
        SupportedOptionsMask = 14,
        UseRegEx = 15,
        UseWildcards = 16,
        ShowInOwnWindow = 17,
        Replace = 18,
        ReplaceAll = 19,
        HasFindFrame = 20,
        SearchAll = 21,
        ShowParentTree = 22,
        WholeWordsOnly = 23,
        SearchInCurrentObject = 24,
        HideAndCloseWithEscKey = 25,
        HideAfterPropertyChange = 26,
        HideAfterSelectAllClick = 27,
        HideAfterSelectionChange = 28,
        HideAfterTabChange = 29,
        HideOnButtonClick = 30,
        RemainingCaption = 31,
        ShowReplaceOneButton = 32,
        ShowReplaceAllButton = 33,
    }
}
