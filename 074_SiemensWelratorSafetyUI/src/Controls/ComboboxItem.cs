/*
 * Pairs a value of any type with a MultiLanguageString caption. The string constructor wraps plain
 * text, and ToString returns the caption's text, so lists that render items through ToString show
 * the caption.
 */
using Siemens.Automation.Basics;


namespace Siemens.Welrator.Safety.UI.Controls
{
    internal class ComboBoxItem<T>
    {
        public ComboBoxItem(T t, string caption)
        {
            Object = t;
            Caption = new MultiLanguageString(caption);
        }

        public ComboBoxItem(T t, MultiLanguageString caption)
        {
            Object = t;
            Caption = caption;
        }

        public T Object { get; }

        public MultiLanguageString Caption { get; set; }

        public override string ToString()
        {
            return Caption.ToString();
        }
    }
}
