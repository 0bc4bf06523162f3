// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreTextDataAccess, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTextDataAccess
    {
        /// <summary>The text in the language; empty where the text has none in it.</summary>
        string this[System.Globalization.CultureInfo language] { get; set; }

        string DefaultText { get; }

        /// <summary>The cultures the text is given in.</summary>
        System.Globalization.CultureInfo[] GetAllCultures();

        /// <summary>Whether the culture has no text; for no culture (null), whether no culture has one.</summary>
        bool IsEmpty(System.Globalization.CultureInfo culture);

        /// <summary>Removes the text of the culture.</summary>
        void ResetToDefault(System.Globalization.CultureInfo culture);
    }
}
