namespace Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider
{
    using System.Collections.Generic;

    /// <summary>
    /// The opc uadescription provider, as its users call it: the description in the default
    /// culture and in each culture it has.
    /// </summary>
    public interface IOpcUADescriptionProvider
    {
        string DefaultLocalizedValue { get; }

        IEnumerable<IOpcUADescription> LocalizedTexts { get; }
    }
}
