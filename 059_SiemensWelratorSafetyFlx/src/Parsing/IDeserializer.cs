/*
 * Turns a stream into a T. The out variance lets an IDeserializer<Derived> stand where
 * IDeserializer<Base> is expected.
 */
using System.IO;
using JetBrains.Annotations;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public interface IDeserializer<[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)] out T>
    {
        T Deserialize(Stream stream);
    }
}
