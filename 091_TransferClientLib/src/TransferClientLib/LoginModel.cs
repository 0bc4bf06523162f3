/*
 * Data contract for login credentials or a login ID; each member is optional, so any may be
 * missing when deserializing.
 */
using System.Runtime.Serialization;

namespace TransferClientLib
{
    [DataContract]
    public class LoginModel
    {
        [DataMember(Name = "username", IsRequired = false)]
        public string username { get; set; }

        [DataMember(Name = "password", IsRequired = false)]
        public string password { get; set; }

        [DataMember(Name = "loginID", IsRequired = false)]
        public string loginID { get; set; }
    }
}
