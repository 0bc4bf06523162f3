namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// The editor's factory of command targets (its callers reach it through CommandFactory.Instance).
    /// </summary>
    internal interface ICommandFactoryInternal
    {
    }
}
