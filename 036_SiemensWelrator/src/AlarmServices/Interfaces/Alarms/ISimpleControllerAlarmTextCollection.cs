using System.Globalization;

namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>The texts of a controller alarm by their index (0 the info text, 1 the alarm text, 2 and on the additional texts), in each language.</summary>
    public interface ISimpleControllerAlarmTextCollection
    {
        /// <summary>How many texts the alarm holds.</summary>
        int Count { get; }

        string GetText(int index, CultureInfo culture);

        /// <summary>The text of the index that the languages without one of their own show.</summary>
        string GetDefaultText(int index);

        string GetInfoText(CultureInfo culture);

        void SetText(int index, CultureInfo culture, string text);

        /// <summary>Sets the text of the index for the languages that have none of their own.</summary>
        void SetDefaultText(int index, string text);

        void SetInfoText(CultureInfo culture, string text);
    }
}
