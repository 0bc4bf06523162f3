using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.PLCheck
{
    /// <summary>
    /// The command uiupdate data of the PLC languages (named by XRefAssignmentControl).
    /// </summary>
    public interface ICommandUIUpdateData
    {
        IPropertyContainer PropertyContainer { get; set; }
        string PropertyName { get; set; }
    }
}
