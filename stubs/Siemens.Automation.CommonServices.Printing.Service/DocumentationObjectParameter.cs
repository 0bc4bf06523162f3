// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Service class
// DocumentationObjectParameter: what a print request is answered with - the object to print, its name, the
// service provider that extracts its content, and the options it supports.
using System;

namespace Siemens.Automation.CommonServices.Printing.Service
{
    public class DocumentationObjectParameter
    {
        public IServiceProvider DocumentationServiceProvider { get; set; }

        public object DocumentationObject { get; set; }

        public string DocumentationObjectName { get; set; }

        public DocumentationOption SupportedDocumentationOptions { get; set; }
    }
}
