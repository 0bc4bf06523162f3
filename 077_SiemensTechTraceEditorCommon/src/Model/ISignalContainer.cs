namespace Siemens.TechTrace.Editor.Model
{
    public interface ISignalContainer
    {
        System.Collections.Generic.IEnumerable<Siemens.TechTrace.Editor.Interfaces.Presentation.ISignal> Signals { get; }
        Siemens.Automation.Basics.DataBinding.IPropertyContainer ViewSettings { get; }
    }
}
