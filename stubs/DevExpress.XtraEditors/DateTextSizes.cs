// Stands in for the DevExpress control library (no registry serves it): the widths of the date texts of a
// date editor in its style's font (the widest day and month names and a digit), measured again when the
// style changes.
using System.Drawing;
using System.Globalization;
using DevExpress.Utils;
namespace DevExpress.XtraEditors
{
    public class DateTextSizes
    {
        public int DigitWidth { get; private set; }

        public int MaxDayNameWidth { get; private set; }

        public int MaxMonthNameWidth { get; private set; }

        public void Recalc(Graphics g, ViewStyle style)
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            DigitWidth = Measure(g, style, new[] { "0" });
            MaxDayNameWidth = Measure(g, style, format.DayNames);
            MaxMonthNameWidth = Measure(g, style, format.MonthNames);
        }

        private static int Measure(Graphics g, ViewStyle style, string[] texts)
        {
            int max = 0;
            foreach (string text in texts)
            {
                max = System.Math.Max(max, (int)System.Math.Ceiling(style.CalcTextSize(g, text, 0).Width));
            }
            return max;
        }
    }
}
