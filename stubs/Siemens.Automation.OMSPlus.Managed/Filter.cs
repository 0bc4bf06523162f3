// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class Filter, as the parts name it:
// one filter of an explore request: the attribute (AID) compared, the operation and the value compared with
// (for IsClass the class RID).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Filter : System.IDisposable
    {
        /// <summary>The attribute the filter compares (an empty Aid for the object's class).</summary>
        public Aid AID { get; set; }

        public FilterOperation Operation { get; set; }

        /// <summary>The value the attribute or class is compared with.</summary>
        public Value OperationValue { get; } = new Value();

        /// <summary>Releases the filter's value.</summary>
        public void Dispose()
        {
            OperationValue.Dispose();
        }
    }
}
