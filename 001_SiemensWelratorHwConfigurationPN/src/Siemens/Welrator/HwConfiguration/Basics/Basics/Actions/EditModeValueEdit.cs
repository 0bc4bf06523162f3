namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The edit modes of reading attributes through the public API: all readable attributes, or the selected ones.</summary>
    public static class EditModeValueEdit
    {
        public const string AllReadableEomAttributes = "AllReadableEomAttributes";

        public const string SelectedReadableEomAttributes = "SelectedReadableEomAttributes";
    }
}
