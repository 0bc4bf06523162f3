// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class DocObjectDescriptor: a part
// of a printout (the object that prints it and its title), printed on its own or after the part before it.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class DocObjectDescriptor
    {
        public DocObjectDescriptor()
        {
        }

        public DocObjectDescriptor(object docObject, string title, bool subsequentPrintout)
        {
            DocObject = docObject;
            Title = title;
            SubsequentPrintout = subsequentPrintout;
        }

        public object DocObject { get; }

        public string Title { get; }

        public bool SubsequentPrintout { get; }
    }
}
