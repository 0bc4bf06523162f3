// Stands in for the host framework's object frame: a generated structure seen as a row of member values.
namespace Siemens.Automation.ObjectFrame.Data
{
    public interface IStructureData
    {
        int ElementCount { get; }

        void GetData(object[] data);

        void SetData(object[] data);
    }
}
