using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public
{
    namespace BlockInterface
    {
        [PublicUse]
        public enum Accessibility : byte
        {
            Public,
            Internal,
            Protected,
            Private
        }

        [PublicUse]
        public enum TypeDataKind : byte
        {
            Invalid,
            Section,
            Elementary,
            Struct,
            DataType,
            FBT,
            MultiFB,
            RootBlock
        }
    }
}
