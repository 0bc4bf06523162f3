namespace Siemens.Welrator.Hmi.Utah.BT.Database.Interface
{
    /// <summary>The type-system type behind a data type: its name and the scope and target it belongs to.</summary>
    public class CtsDataTypeData
    {
        public string Name { get; set; }

        public string Scope { get; set; }

        public string Target { get; set; }
    }
}
