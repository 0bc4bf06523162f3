/*
 * Treats the Multi and Parameter instance modes as local; every other InstanceModeType value
 * returns false.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public static class InstanceModeTypeExtensions
    {
        public static bool IsLocal(this InstanceModeType instanceMode)
        {
            return instanceMode == InstanceModeType.Multi
                || instanceMode == InstanceModeType.Parameter;
        }
    }
}
