/*
 * Converts test project version enums into System.Version values. GetProjectCreationVersion takes
 * the enum returned by GetProjectCreationType and passes it to ToVersion.
 */
namespace Siemens.Welrator.Safety.Utilities.Test {
    using System;

    using global::Siemens.Welrator.Safety.Common.TestFramework.TiaProject;
    using global::Siemens.Welrator.PlcLanguages.BlockLogic;

    public static class ProjectVersionTypeExtension {
        public static Version GetProjectCreationVersion(this TestProjectType testProjectType) {
            return testProjectType.GetProjectCreationType().ToVersion();
        }

        /// <summary>
        /// Maps each supported IxsaLor version to its four-part version; any other enum value
        /// throws NotSupportedException.
        /// </summary>
        public static Version ToVersion(this ProjectVersionType projectVersion) {
            switch (projectVersion) {
                case ProjectVersionType.TiaV13Sp1:
                    return new Version(13, 0, 1, 0);
                case ProjectVersionType.TiaV14:
                    return ProjectVersionConstants.V14_00;
                case ProjectVersionType.TiaV14Sp1:
                    return ProjectVersionConstants.V14_01;
                case ProjectVersionType.TiaV15:
                    return ProjectVersionConstants.V15_00;
                case ProjectVersionType.TiaV15Sp1:
                    return ProjectVersionConstants.V15_10;
                case ProjectVersionType.TiaV16:
                    return ProjectVersionConstants.V16_00;
                case ProjectVersionType.TiaV17:
                    return ProjectVersionConstants.V17_00;
                case ProjectVersionType.TiaV18:
                    return ProjectVersionConstants.V18_00;
                case ProjectVersionType.TiaV18Up1:
                    return ProjectVersionConstants.V18_01;
                case ProjectVersionType.TiaV19:
                    return ProjectVersionConstants.V19_00;
                case ProjectVersionType.TiaV20:
                    // TiaV20 returns ProjectVersionConstants.Current rather than a fixed constant,
                    // so its result follows whatever Current holds.
                    return ProjectVersionConstants.Current;
                default:
                    // Any enum value without a case ends here, so every member must have a case
                    // before it can be converted.
                    throw new NotSupportedException($"The project version {projectVersion} is not supported yet!");
            }
        }
    }
}
