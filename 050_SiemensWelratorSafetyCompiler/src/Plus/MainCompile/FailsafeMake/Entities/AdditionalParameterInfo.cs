/*
 * Records which interface section a parameter originally came from and its index there. CreateNew
 * is the only way to build one, because the constructor is private. It folds the member-section
 * enum into the smaller Section enum before storing both values, which are read-only afterwards.
 */
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class AdditionalParameterInfo : IAdditionalParameterInfo
    {
        private AdditionalParameterInfo (Section originalSection, int originalSectionIndex)
        {
            OriginalSection = originalSection;
            OriginalSectionIndex = originalSectionIndex;
        }

        /// <summary>
        /// Each system variant maps to its plain counterpart, and any unlisted value becomes
        /// Section.None; this is the same mapping LibraryCodedInterfaceGuideline keeps in its
        /// dictionary. For example, SystemOutput with index 3 yields OriginalSection Output and
        /// OriginalSectionIndex 3. The index is stored as given, with no range check.
        /// </summary>
        public static IAdditionalParameterInfo CreateNew(MemberSection originalSection, int originalSectionIndex)
        {
            Section section;
            switch (originalSection)
            {
                case MemberSection.None:
                    section = Section.None;
                    break;
                case MemberSection.Input:
                case MemberSection.SystemInput:
                    section = Section.Input;
                    break;
                case MemberSection.InOut:
                case MemberSection.SystemInOut:
                    section = Section.InOut;
                    break;
                case MemberSection.Static:
                    section = Section.Static;
                    break;
                case MemberSection.Temp:
                    section = Section.Temp;
                    break;
                case MemberSection.Return:
                    section = Section.Return;
                    break;
                case MemberSection.Output:
                case MemberSection.SystemOutput:
                    section = Section.Output;
                    break;
                default:
                    section = Section.None;
                    break;
            }
            return new AdditionalParameterInfo(section, originalSectionIndex);
        }

        public Section OriginalSection
        {
            get;
        }

        public int OriginalSectionIndex
        {
            get;
        }
    }
}
