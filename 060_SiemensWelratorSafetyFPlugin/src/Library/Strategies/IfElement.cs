using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
    /// <summary>
    /// <see cref="IIfElement"/> implementation
    /// </summary>
    internal class IfElement : IIfElement
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="tracerDescription"></param>
        public IfElement(string name, ITracerDescription tracerDescription)
        {
            // The name is fixed here and later compared with the end-if name, so it is immutable.
            Name = name;
            TracerDescription = tracerDescription;
        }

        /// <summary>
        /// <see cref="IIfElement.VkeBSignatureName"/>
        /// </summary>
        public string VkeBSignatureName { get; set; }

        /// <summary>
        /// <see cref="IIfElement.TracerDescription"/>
        /// </summary>
        public ITracerDescription TracerDescription { get; }

        /// <summary>
        /// <see cref="IIfElement.Name"/>
        /// </summary>
        public string Name { get; }
    }
}
