/*
 * Pairs an algorithm attribute type with its value held as text.
 */
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IAlgorithmAttribute
    {
        AlgorithmAttributeType Type { get; }
        string Value { get; }
    }
}
