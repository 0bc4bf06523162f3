namespace Siemens.Welrator.Lang.Model.Structures
{
    /// <summary>
    /// The member counts an interface part keeps for its extensions: all its members, those declared with AT, those
    /// the user hid (the interface's consistency check names the counts it finds wrong by these attributes).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IInterfaceExtensionProvider : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        int TotalMemberCount { get; set; }

        int AtMemberCount { get; set; }

        int UserHiddenCount { get; set; }
    }
}
