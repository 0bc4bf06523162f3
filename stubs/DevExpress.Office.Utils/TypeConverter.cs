// Stands in for the DevExpress control library (no registry serves it): the library's value converter,
// which two of the bar manager's helpers name in a using alias and call no member of.
namespace DevExpress.Office.Utils
{
    public static class TypeConverter
    {
    }
}
