/*
 * Internal record pairing a selector type with a BSignature string; both are freely settable and
 * start as the enum's zero value and null.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using SelectorTypeEnum = Siemens.Welrator.Safety.Interface.KnowHow.SelectorTypeEnum;

    internal class TracerBSignature : ITracerBSignature {
        public SelectorTypeEnum Type { get; set; }
        public string BSignature { get; set; }

    }
}
