// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Compare class DiffItem, as the PLC languages name it:
// one difference of two texts: at line StartFirst of the first text Deleted lines are replaced by Inserted lines that start
// at line StartSecond of the second text (lines counted from 0).
namespace Siemens.Automation.CommonServices.TextEditor.Compare
{
    public class DiffItem
    {
        public DiffItem(int startFirst, int startSecond, int deleted, int inserted)
        {
            StartFirst = startFirst;
            StartSecond = startSecond;
            Deleted = deleted;
            Inserted = inserted;
        }

        public int StartFirst { get; }

        public int StartSecond { get; }

        public int Deleted { get; }

        public int Inserted { get; }
    }
}
