/*
 * Converts between ProgrammingLanguage values and their text form in both directions. LAD and FBD
 * use fixed constants, and every other language uses its enum name. Text that names no defined
 * language raises a UserException carrying the text and the parent uid.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

    public static class ProgrammingLanguageMapper {

        #region OBSERVE: this 'ProgrammingLanguage.ToString()' are in casing insensitive access in Guidelines. So please don't changed!

        private const string s_Lad_Classic = @"LAD";

        private const string s_Fbd_Classic = @"FBD";
        #endregion OBSERVE: this 'ProgrammingLanguage.ToString()' are in casing insensitive access in Guidelines. So please don't changed!


        /// <summary>
        /// For LAD and FBD the constant is returned. Any other value, even one outside the enum, is
        /// turned into text by ToString.
        /// </summary>
        public static string Map(ProgrammingLanguage language) {

            string retString;

            switch (language) {
                case ProgrammingLanguage.LAD: {
                        retString = s_Lad_Classic;
                        break;
                    }
                case ProgrammingLanguage.FBD: {
                        retString = s_Fbd_Classic;
                        break;
                    }
                default: {
                        retString = language.ToString();
                        break;
                    }
            }

            return retString;
        }

        public static ProgrammingLanguage Map(string langString, string parentUId) {
            ProgrammingLanguage retLang;
            // The switch compares ordinally and is case-sensitive. "LAD" and "FBD" match here,
            // while "lad" falls to the default branch and is rejected there, because the parse is
            // case-sensitive too. A null string also reaches the default branch, where TryParse
            // fails and the exception is thrown.
            switch (langString) {
                case s_Lad_Classic:
                    retLang = ProgrammingLanguage.LAD;
                    break;
                case s_Fbd_Classic:
                    retLang = ProgrammingLanguage.FBD;
                    break;
                default:
                    // Enum.TryParse without ignoreCase is case sensitive. It also accepts numeric
                    // strings; one that names no language throws too.
                    if (!System.Enum.TryParse<ProgrammingLanguage>(langString, out retLang)
                        || !System.Enum.IsDefined(typeof(ProgrammingLanguage), retLang)) {
                        throw new UserException("FeedbackOpenness", 
                                                "Openness_FeedBack_WrongType", 
                                                new MultilingualText(@"ProgrammingLanguage"),
                                                new MultilingualText(@"ProgrammingLanguage"),
                                                new MultilingualText(langString),
                                                new MultilingualText(parentUId));
                    }
                    break;
            }
            return retLang;
        }
    }
}
