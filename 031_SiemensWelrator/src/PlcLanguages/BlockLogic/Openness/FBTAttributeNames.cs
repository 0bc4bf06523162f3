namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The attribute names of a token in the Openness XML views (each the name of its constant).
    /// </summary>
    public static class FBTAttributeNames
    {
        public const string Text = "Text";
        public const string UId = "UId";
    }
}
