// Stands in for the host framework's object frame: a text object of the model (multilingual texts such
// as comments).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreText : ICoreObject
    {
        /// <summary>The object that tells what kind of text this is, or null when it was created without one.</summary>
        ICoreObject Category { get; set; }

        /// <summary>The text (in the current language).</summary>
        string Text { get; set; }

        /// <summary>The text kept for no particular language.</summary>
        string DefaultText { get; set; }

        /// <summary>The text in the language; empty where the text has none in it.</summary>
        string this[System.Globalization.CultureInfo culture] { get; set; }

        /// <summary>The languages the text has a text in.</summary>
        System.Globalization.CultureInfo[] GetAllCultures();

        /// <summary>Whether the text has no text in the language.</summary>
        bool IsEmpty(System.Globalization.CultureInfo culture);

        /// <summary>The text in the language; where it has none, the text kept for no particular language.</summary>
        string GetFormattedText(System.Globalization.CultureInfo culture);

        /// <summary>A copy of the texts (its category, the text for no particular language and those of each language).</summary>
        CoreTextAttribute ReadText();
    }
}
