using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Documents
{
    /// <summary>
    /// The type of a version of a document kept by copy in a library. The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class DocumentDataByCopyVersionObject
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233404);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Documents.DocumentDataByCopyVersionObject";
    }
}
