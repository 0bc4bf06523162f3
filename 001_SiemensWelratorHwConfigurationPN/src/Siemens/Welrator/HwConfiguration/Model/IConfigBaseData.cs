namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attribute set every configuration object has: the name of its configuration type ("Folder\Type_Version").</summary>
    public interface IConfigBaseData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        string ConfigObjectTypeName { get; }

        /// <summary>The version of the config object type ("major.minor.build.revision").</summary>
        string ConfigObjectTypeVersion { get; }

        /// <summary>Further attributes kept with the object (as a <see cref="Basics.Basics.CompositeAttributeMap"/> keeps them), e.g. the version that created it.</summary>
        string[] AdditionalInfos { get; }
    }
}
