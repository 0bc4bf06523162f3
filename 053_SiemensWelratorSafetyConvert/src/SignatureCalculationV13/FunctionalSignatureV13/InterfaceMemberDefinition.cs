/*
 * Immutable pair built only through Create. It holds either a section name with a one-based
 * position, or a qualified UDT member path with position 0.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal class InterfaceMemberDefinition
    {
        private InterfaceMemberDefinition(string data1, uint data2)
        {
            Data1 = data1;
            Data2 = data2;
        }

        public static InterfaceMemberDefinition Create(string data1, uint data2)
        {
            return new InterfaceMemberDefinition(data1, data2);
        }

        public uint Data2 { get; private set; }

        public string Data1 { get; private set; }
    }
}
