namespace Siemens.Welrator.Lang.Model.Idents
{
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// A part of an ident container: an object below the container that holds a share of its idents as an XML payload
    /// (its attribute set IIdentPartData, 2241025). The meta model's number of the type is not in this tree; the one
    /// before its attribute set's is free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IdentPartData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2241024);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return CreateInstance(context, parent, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Idents.IdentPartData";
    }
}
