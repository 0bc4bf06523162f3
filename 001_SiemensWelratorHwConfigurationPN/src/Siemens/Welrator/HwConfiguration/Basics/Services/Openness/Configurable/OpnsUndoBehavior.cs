/*
 * An undo behavior enum whose one member, Context, is zero.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
        public enum OpnsUndoBehavior
    {
        Context
    }
}
