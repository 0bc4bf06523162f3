// Stands in for the host framework's Siemens.Automation.Openness.Mapper interface IUndoDescriptionProvider (the DLC
// "Siemens.Automation.Openness.Mapper.UndoDescriptionProviderDlc"), as the PLC languages and safety name it.
namespace Siemens.Automation.Openness.Mapper
{
    public interface IUndoDescriptionProvider
    {
        /// <summary>The undo text of the scripted change now running.</summary>
        Siemens.Automation.Basics.MultiLanguageString GetDescription();
    }
}
