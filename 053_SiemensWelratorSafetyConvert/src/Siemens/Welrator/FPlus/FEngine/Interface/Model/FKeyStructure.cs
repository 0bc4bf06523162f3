namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// A key of the F-engine model (older model).
    /// </summary>
    public struct FKeyStructure
    {
        public FKeyStructure(int key)
        {
            Key = key;
        }

        public int Key { get; set; }
    }
}
