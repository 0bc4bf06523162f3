namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of a fail-safe channel: the convert's null conversion makes its new instance below
    /// the upgraded module information its module info extensions lead to; its relation to those extensions, in the manner
    /// of the object frame's generated model types.
    /// </summary>
    public static class FailsafeChannel
    {
        public static readonly RelationId FailsafeChannelToModuleInfoExtension = GeneratedCodeHelper.CreateRelationId(9174023);
    }
}
