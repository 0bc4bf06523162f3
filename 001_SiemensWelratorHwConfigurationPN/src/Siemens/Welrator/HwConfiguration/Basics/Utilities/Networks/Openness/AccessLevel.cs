/*
 * Three access levels: none, read only, and read and write.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness
{
        public enum AccessLevel
    {
        None,
        Read,
        ReadWrite
    }
}
