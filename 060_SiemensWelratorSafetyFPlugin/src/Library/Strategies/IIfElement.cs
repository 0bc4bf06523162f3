/*
 * Element type of the IStackData position stack: a name, a tracer description and a settable VKE
 * B-signature name.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.FPlugin.Library.Data;


namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
    internal interface IIfElement
    {
        string VkeBSignatureName { get; set; }
		ITracerDescription TracerDescription { get; }

	    string Name { get; }
    }
}
