/*
 * Supplies shared default width, heights and margin values for communication controls, plus a
 * placeholder string for absent values.
 */
namespace Siemens.Welrator.Safety.UI
{
    internal static class CommunicationUIConstants
    {
        public static int DefaultWidthCommunicationUserControl = 800;
        public static int DefaultHeightCommunicationUserControl = 272;
        public static int DefaultHeightPersistenceCommunicationUserControl = 298;
        public static int DefaultMarginCommunicationUserControl = 12;
        public static int DefaultHeightAddCommunication = 80;
        public static string NotPresent = "n.a";

    }
}
