namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the compilation information below the failsafe information object (FailsafeInfo.FailsafeInfoToCompilationInfos
    /// links it, IFailsafeCompilationInfo its attributes): its type id and how an instance is created below the failsafe
    /// information object, in the manner of the object frame's generated model types.
    /// </summary>
    public static class FailsafeCompilationInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173008);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
    }
}
