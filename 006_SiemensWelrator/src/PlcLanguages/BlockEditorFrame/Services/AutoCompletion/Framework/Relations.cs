using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The relations the auto-completion filters name, by the type that holds them.
    /// </summary>
    internal static class Relations
    {
        public static class CoreObject
        {
            public static RelationId IsDerivedFrom => global::Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom;
        }
    }
}
