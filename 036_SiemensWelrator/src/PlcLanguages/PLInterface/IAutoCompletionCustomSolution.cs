using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// One entry in the code completion list.
    /// </summary>
    public interface IAutoCompletionCustomSolution
    {
        //
        // Summary:
        //     Handling is always asynchronous, never show dialogs or other message boxes, if
        //     something fails, you can return a null string and this item will be filtered out
        //     for that instance.
        //
        // Returns:
        //     This icon will be shown in the list of the completion dropdown list, you can return
        //     null which will give you a blank image
        Image Icon { get; }
        //
        // Summary:
        //     Name that should be displayed by the auto complete list
        string Name { get; }
        //
        // Summary:
        //     string to sort sort by / filter with, you can make it start with \x01 or something
        //     funny to change sorting
        string SortName { get; }
        //
        // Summary:
        //     string that is shown as infotip
        string Information { get; }
        //
        // Summary:
        //     this string will appear on the right of the completion list
        string Extra { get; }
        //
        // Summary:
        //     this string will appear at the bottom of the completion list in a text field,
        //     usually whenever the item is not partially visible
        string Comment { get; }
        //
        // Summary:
        //     string you will get inserted into the code if this item gets selected by the user
        string Value { get; }
        //
        // Summary:
        //     If a locigally deeper element is selected, i.e. an element that will open up a
        //     new sublist or something, return true so it will show a different icon and get
        //     the right font / color attributes to indicate thatocde completion is still active.
        //     This is an indicator for a node, that offers additional sub node(s).
        bool IsIntermediate { get; }
        //
        // Summary:
        //     This gets called to filter entries after all prefix characters has been deleted
        //     or parts were selected for deletion. You see only sorted records if this matches.
        // 
        // Parameters:
        //   input:
        //     string upto this position/before cursor
        bool Matches(string input);
    }
}
