/*
 * Argument key strings for a component's sending-message ID and a placeholder ID.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsCommandArgumentIdentifier
    {
        public const string ComponentSendingMessageId = "componentSendingMessageId";
        public const string PlaceholderId = "placeholderId";
    }
}
