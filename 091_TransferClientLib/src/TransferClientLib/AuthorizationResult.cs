/*
 * Holds an integer result code together with a user name and password.
 */
namespace TransferClientLib
{
    public class AuthorizationResult
    {
        public int Result { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
