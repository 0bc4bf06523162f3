// Stand-in for the host framework: the error of an OMS+ operation (its code, number and the id
// of the class it concerns), built with ErrorInfo.Arguments.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ErrorInfo
    {
        public ErrorInfo(int code, long number, int rid)
        {
            Code = code;
            Number = number;
            Rid = rid;
        }

        public int Code { get; }

        public long Number { get; }

        public int Rid { get; }

        public string Formatted()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1}, {2})", Code, Number, Rid);
        }

        /// <summary>Collects the parts of an error and builds it.</summary>
        public class Arguments
        {
            public Arguments(int code)
            {
                Code = code;
            }

            public int Code { get; set; }

            public long Number { get; set; }

            public int Rid { get; set; }

            public ErrorInfo Build()
            {
                return new ErrorInfo(Code, Number, Rid);
            }

            public static implicit operator ErrorInfo(Arguments arguments)
            {
                return arguments?.Build();
            }
        }
    }
}
