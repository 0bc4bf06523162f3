// Stands in for the host framework's object frame: a text object created in memory.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CoreTextInMemory : CoreObjectInMemory, ICoreText
    {
        internal CoreTextInMemory(ICoreContext context, TypeId typeId, ICoreObject category)
            : base(context, typeId, false)
        {
            Category = category;
        }

        public ICoreObject Category { get; set; }

        public string Text { get; set; }

        public string DefaultText { get; set; }

        readonly System.Collections.Generic.Dictionary<System.Globalization.CultureInfo, string> m_Texts = new System.Collections.Generic.Dictionary<System.Globalization.CultureInfo, string>();

        public string this[System.Globalization.CultureInfo culture]
        {
            get => m_Texts.TryGetValue(culture, out string text) ? text : string.Empty;
            set => m_Texts[culture] = value;
        }

        public bool IsEmpty(System.Globalization.CultureInfo culture) => string.IsNullOrEmpty(this[culture]);

        public System.Globalization.CultureInfo[] GetAllCultures() => new System.Collections.Generic.List<System.Globalization.CultureInfo>(m_Texts.Keys).ToArray();

        public string GetFormattedText(System.Globalization.CultureInfo culture) => m_Texts.TryGetValue(culture, out string text) ? text : DefaultText;

        public CoreTextAttribute ReadText()
        {
            CoreTextAttribute texts = CoreTextAttribute.CreateInstance(Category);
            texts.DefaultText = DefaultText;
            foreach (var text in m_Texts)
            {
                texts[text.Key] = text.Value;
            }
            return texts;
        }
    }
}
