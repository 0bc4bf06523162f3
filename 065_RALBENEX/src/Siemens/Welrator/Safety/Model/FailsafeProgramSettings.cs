namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the failsafe program settings below the failsafe information object (the attribute set
    /// <see cref="IFailsafeProgramSettings"/> is read from it): its type id, its full name and how an instance is created below
    /// the failsafe info, in the manner of the object frame's generated model types.
    /// </summary>
    public static class FailsafeProgramSettings
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173304);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FailsafeProgramSettings";

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
    }
}
