using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IPI.File.Model
{
    /// <summary>
    /// The attribute set IIpiType of the object frame, as the generated implementation beside it holds it.
    /// </summary>
    public interface IIpiType : IAttributeSet
    {
        string BlockType { get; set; }
        TypeCategoryEnum Category { get; set; }
        CoreArrayByte CommentModified { get; set; }
        CoreXmlBlob Interface { get; set; }
        System.Guid InterfaceId { get; set; }
        System.DateTime InterfaceModified { get; set; }
        System.Guid IpiTypeId { get; set; }
        bool IsOptimizedBlock { get; set; }
        System.DateTime Modified { get; set; }
        int Number { get; set; }
        System.Guid TypeId { get; set; }
        System.Guid VersionId { get; set; }
    }
}
