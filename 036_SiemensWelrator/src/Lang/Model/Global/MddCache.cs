using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Global
{
    /// <summary>
    /// The type of the project's container of cached device descriptions (MDDs), a root object of the persistence
    /// that keeps them in expando attributes, in the manner of the object frame's generated model types. The meta
    /// model's number of this type is not in this tree; this one is free in it.
    /// </summary>
    public static class MddCache
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2242401);
        public const string FullName = "Siemens.Welrator.Lang.Model.Global.MddCache";

        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId);
        }
    }
}
