// Stands in for the host framework's resources of its Openness feedback catalog ("FeedbackOpenness"), as the PLC
// languages name its entries. The texts are the framework's; the stand-in knows only the entries' ids.
namespace Siemens.Automation.Basics.Resources
{
    public static class ServiceRes
    {
        public static string Openness_FeedBack_InvalidOBNumber => nameof(Openness_FeedBack_InvalidOBNumber);

        public static string Openness_FeedBack_ImportOB_OBCreationError => nameof(Openness_FeedBack_ImportOB_OBCreationError);
    }
}
