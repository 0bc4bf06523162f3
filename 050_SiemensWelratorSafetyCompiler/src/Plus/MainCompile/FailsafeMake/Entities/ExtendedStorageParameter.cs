/*
 * Holds one mutable string, which is null until set; CreateNew returns a fresh instance.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class ExtendedStorageParameter : IExtendedStorageParameter
    {
        public static IExtendedStorageParameter CreateNew()
        {
            return new ExtendedStorageParameter();
        }

        public string Value { get; set; }
    }
}
