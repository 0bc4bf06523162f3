namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the F password's key object below the failsafe information object (linked by
    /// FailsafeInfo.FailsafeInfoToFKey, its attributes the IFKey set): its type id and how an instance is created below the
    /// failsafe information object, in the manner of the object frame's generated model types.
    /// </summary>
    public static class FKey
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173007);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
    }
}
