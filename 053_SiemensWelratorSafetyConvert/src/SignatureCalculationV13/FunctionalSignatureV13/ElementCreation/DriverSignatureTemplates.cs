using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// The root of the driver signature template file: its block templates, as the XML serializer reads them.
    /// </summary>
    public class DriverSignatureTemplates : IDriverSignatureTemplates
    {
        public DriverSignatureTemplates()
        {
            BlockTemplates = new List<BlockTemplate>();
        }

        public List<BlockTemplate> BlockTemplates { get; set; }
    }
}
