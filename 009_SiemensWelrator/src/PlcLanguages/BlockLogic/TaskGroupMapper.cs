namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The task groups an organization block of a multi-core device runs in (named by PropertyAdapterMulticore): the
    /// default group and the user cores, by name and number.
    /// </summary>
    internal static class TaskGroupMapper
    {
        public const string Default = "Default";
        public const string UserCore1 = "UserCore1";
        public const string UserCore2 = "UserCore2";

        /// <summary>A number that is no task group's.</summary>
        public const uint Unknown = uint.MaxValue;

        /// <summary>The number of the task group of that name (the default group for no name); <see cref="Unknown"/> for a name that is no task group's.</summary>
        public static uint GetNumber(string taskGroupName)
        {
            switch (taskGroupName)
            {
                case null:
                case "":
                case Default:
                    return 0;
                case UserCore1:
                    return 1;
                case UserCore2:
                    return 2;
                default:
                    return Unknown;
            }
        }

        /// <summary>The name of the task group of that number (as the device stores it); null for a number that is no task group's.</summary>
        public static string GetName(uint taskGroupNumber)
        {
            switch (taskGroupNumber)
            {
                case 0:
                    return Default;
                case 1:
                    return UserCore1;
                case 2:
                    return UserCore2;
                default:
                    return null;
            }
        }
    }
}
