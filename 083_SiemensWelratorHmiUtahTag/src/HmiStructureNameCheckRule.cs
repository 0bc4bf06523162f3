/*
 * Validates the names of structures and structure entries. A name fails if it contains a space or
 * any of the listed ASCII or full-width punctuation characters, if it equals a built-in type
 * keyword regardless of case, or if it starts with the sys_ prefix, unless the caller marks it as
 * PLC system-defined. The constructor registers the rule kind and the two handled types with the
 * base rule. CheckRule delegates to the static isInvalidName.
 */
using System.Text.RegularExpressions;
using System;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class HmiStructureNameCheckRule : HmiNameCheckRule
    {
        private const string SYSTEM_UDT_PREFIX = "sys_";

        private System.Type[] myTypeList = new Type[] { TypeResolver.Structure, TypeResolver.StructureEntry };

        public HmiStructureNameCheckRule()
        {
            CurrentHmiNameCheckRuleType = HmiNameCheckRuleType.UdtName;
            HmiTypeList = myTypeList;
        }

        protected override bool CheckRule(string name, Type hmiType)
        {
            if (isInvalidName(name))
            {
                // The same invalid-characters description is used for every failure, including
                // reserved keywords and the prefix case.
                this.RuleDescription = new MultiLanguageStringData("InvalidChars_Description", typeof(HmiStructureNameCheckRule));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The characters are matched anywhere in the name, while the keyword and prefix tests are
        /// case-insensitive. For example, "INT" fails as a keyword, "Sys_Valve" fails only while
        /// isPLCSysDefined is false, and "Motor_1" passes.
        /// </summary>
        public static bool isInvalidName(string name, bool isPLCSysDefined = false)
        {
            if (invalidChars.IsMatch(name) || invalidNames.Contains(name.ToLower()))
            {
                return true;
            }
            if (isPLCSysDefined)
            {
                return false;
            }
            return name.ToLower().StartsWith(SYSTEM_UDT_PREFIX);
        }

        private static Regex invalidChars = new Regex(@"[ ~!@#$%^&*()\-+=\[\]{}|;:'"",<.>/?｀～！＠＃＄％＾＆＊（）《》－＝＋［］｛｝｜；：’""”“【】，、‘’·￥……——＜。＞／？／\\\\＼]");
        private static string[] invalidNames = {"string", "bool", "char", "byte", "int", "long", "ulong", "int64", "uint64", "float",
                                                "double", "date", "datetime", "enum", "word", "dint", "dword", "real", "stringchar",
                                                "sint", "time", "udint", "uint", "usint", "wchar", "timer", "counter", "wstring"};
    }
}
