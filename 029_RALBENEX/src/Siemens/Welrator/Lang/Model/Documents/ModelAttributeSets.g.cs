#pragma warning disable CS0034
#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS0114

namespace Siemens.Welrator.Lang.Model.Documents
{
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using MonikaSortKey=Siemens.Automation.ObjectFrame.CoreCompatibilitySortKey;
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal interface IDocumentContentData : IAttributeSet
    {
        CoreBlob Content { get; set; }
        uint RevisionId { get; set; }
        int StorageMode { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [ObsoleteAttribute("The attribute set is marked as 'obsolete' in the meta model and is about to be removed later o" +
        "n, its use should be avoided")]
    internal interface IDocumentHandleData : IAttributeSet
    {
        string Name { get; set; }
        StringArray Path { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [ObsoleteAttribute("The attribute set is marked as 'obsolete' in the meta model and is about to be removed later o" +
        "n, its use should be avoided")]
    internal interface IDocumentServiceStateData : IAttributeSet
    {
        long Id { get; set; }
    }

}
