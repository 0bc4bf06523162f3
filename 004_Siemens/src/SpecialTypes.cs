/*
 * Holds one public class that declares no members.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Enums
{
    public class SpecialTypes
    {
    }
}
