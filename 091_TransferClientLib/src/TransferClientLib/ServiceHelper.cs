/*
 * Defines a single public constant string, CANCEL_FLAG, shared through the class.
 */
namespace TransferClientLib
{
    public class ServiceHelper
    {
        public const string CANCEL_FLAG = "~+^CANCELED^+~";
    }
}
