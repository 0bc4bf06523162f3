// Stand-in for the host framework: an extension of an OMS+ response, an object of its own (further information a
// device returns with an answer).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ResponseExtension : Object
    {
        public Value ErrorAdditionalValue { get; set; }

        public Aid ErrorAttributeID { get; set; }

        public string ErrorAttributeName { get; set; }

        public string ErrorClassName { get; set; }

        public string ErrorClassName2 { get; set; }

        public Rid ErrorClassRID { get; set; }

        public Rid ErrorClassRID2 { get; set; }

        public string ErrorFileName { get; set; }

        public bool ErrorIsFileSystemError { get; set; }

        public bool ErrorIsLoadError { get; set; }

        public int ErrorLineNumber { get; set; }

        public string ErrorObjectName { get; set; }

        public string ErrorObjectName2 { get; set; }

        public Rid ErrorObjectRID { get; set; }

        public Rid ErrorObjectRID2 { get; set; }

        public Error ErrorReturn { get; set; }

        public string ErrorText { get; set; }
    }
}
