namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>What holds signals (a configuration or a recording) and its view settings.</summary>
    public interface ISignalContainer
    {
        System.Collections.Generic.IEnumerable<Siemens.TechTrace.Editor.Interfaces.Presentation.ISignal> Signals { get; }
        Siemens.Automation.Basics.DataBinding.IPropertyContainer ViewSettings { get; }
    }
}
