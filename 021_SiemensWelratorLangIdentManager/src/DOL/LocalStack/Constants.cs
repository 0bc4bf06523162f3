/*
 * Local stack constants: a marker value requesting recalculation, plus one specific and one
 * default alignment value.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.LocalStack
{

    internal static class Constants
    {
        public const int RecalculateLStackValue = -1;

        public const int Plc1500LStackAlignment = 64;
        public const int DefaultLStackAlignment = 8;
    }
}
