namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The error text list a node's diagnosis texts come from.</summary>
    public class TextListInfo : TypeParameter
    {
        public ushort ErrorTextListId { get; set; }

        public string ErrorTextListName { get; set; }
    }
}
