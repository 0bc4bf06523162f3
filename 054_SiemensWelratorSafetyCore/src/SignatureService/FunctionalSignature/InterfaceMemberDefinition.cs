/*
 * Immutable pair built only through Create; BlockInterfaceAccessor stores a section name or dotted
 * UDT path in Data1 and a one-based position, or 0, in Data2.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    class InterfaceMemberDefinition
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

        public uint Data2 { get; }

        public string Data1 { get; }
    }
}
