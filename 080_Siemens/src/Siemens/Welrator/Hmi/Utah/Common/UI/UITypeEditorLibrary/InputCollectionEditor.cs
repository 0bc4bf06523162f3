namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    #region InputMode enum
    /// <summary>
    /// The ways a value can be chosen in an editor (a boolean also by a check box).
    /// </summary>
    public enum InputMode
    {
        DropdownList,
        ObjectPicker,
        Checkbox
    }
    #endregion

    /// <summary>
    /// Member names are lower case, so their text form comes out lower case.
    /// </summary>
    public enum ZAxis
    {
        red,
        blue,
        green
    }
}
