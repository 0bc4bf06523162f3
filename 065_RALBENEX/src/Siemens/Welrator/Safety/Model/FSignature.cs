namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of a signature of an F-module below its module information (FModuleInfo.FModuleInfoToFSignatures
    /// links it, IFSignature its attributes): its type id and how an instance is created below its parent, in the manner
    /// of the object frame's generated model types.
    /// </summary>
    public static class FSignature
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173009);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
    }
}
