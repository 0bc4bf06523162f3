// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreTextDataAccess, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTextDataAccess
    {
        /// <summary>The text in the language; empty where the text has none in it.</summary>
        string this[System.Globalization.CultureInfo language] { get; set; }
    }
}
