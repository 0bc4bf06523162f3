// Stand-in for the host framework: a caption of a header row that spans the columns from its first to its last one.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class HeaderColumnInfo
    {
        public HeaderColumnInfo(string caption, Siemens.Automation.Basics.MultiLanguageString multiLanguageCaption, string firstColumnName, string lastColumnName)
        {
            Caption = caption;
            MultiLanguageCaption = multiLanguageCaption;
            FirstColumnName = firstColumnName;
            LastColumnName = lastColumnName;
        }

        public string Caption { get; }

        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageCaption { get; }

        public string FirstColumnName { get; }

        public string LastColumnName { get; }
    }
}
