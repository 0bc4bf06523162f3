using System;
using ModelLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    /// <summary>
    /// The model's attribute sets keep a block's language as the model's <see cref="ModelLanguage"/>; the block
    /// handling hands it on as its own <see cref="ProgrammingLanguage"/>. Where one meets the other the code
    /// converts here, a language to the one of the same name; one the other side lacks is undefined there.
    /// </summary>
    public static class ProgrammingLanguageConversion
    {
        public static ProgrammingLanguage ToBlockHandlingLanguage(this ModelLanguage language)
        {
            switch (language)
            {
                case ModelLanguage.NotSet: return ProgrammingLanguage.Undefined;
                case ModelLanguage.NotSpecified: return ProgrammingLanguage.Unspecified;
            }
            ProgrammingLanguage result;
            return TryConvert(language, out result) ? result : ProgrammingLanguage.Undefined;
        }

        public static ModelLanguage ToModelLanguage(this ProgrammingLanguage language)
        {
            switch (language)
            {
                case ProgrammingLanguage.Unspecified: return ModelLanguage.NotSpecified;
            }
            ModelLanguage result;
            return TryConvert(language, out result) ? result : ModelLanguage.NotSet;
        }

        /// <summary>
        /// The language of the other side named as one of the language's names: a language has several (Kop = LAD),
        /// and its ToString gives any of them.
        /// </summary>
        private static bool TryConvert<TTo>(Enum language, out TTo result) where TTo : struct
        {
            Type type = language.GetType();
            foreach (string name in Enum.GetNames(type))
            {
                if (Enum.Parse(type, name).Equals(language) && Enum.TryParse(name, out result))
                {
                    return true;
                }
            }
            result = default(TTo);
            return false;
        }

        public static ProgrammingLanguage? ToBlockHandlingLanguage(this ModelLanguage? language)
        {
            return language.HasValue ? language.Value.ToBlockHandlingLanguage() : (ProgrammingLanguage?)null;
        }

        public static ModelLanguage? ToModelLanguage(this ProgrammingLanguage? language)
        {
            return language.HasValue ? language.Value.ToModelLanguage() : (ModelLanguage?)null;
        }

        /// <summary>
        /// A language read from the controller as the block handling's language of that name (the CPU's own data
        /// blocks as <see cref="ProgrammingLanguage.CPU_DB"/>); one the block handling lacks is undefined.
        /// </summary>
        public static ProgrammingLanguage ToBlockHandlingLanguage(this Siemens.Automation.OnlineAccess.OnlineInterface.OamBlockLanguage language)
        {
            if (language == Siemens.Automation.OnlineAccess.OnlineInterface.OamBlockLanguage.OAM_LANG_37_CPU_DB)
            {
                return ProgrammingLanguage.CPU_DB;
            }
            ProgrammingLanguage result;
            return Enum.TryParse(language.ToString(), out result) ? result : ProgrammingLanguage.Undefined;
        }
    }
}
