/*
 * Two layout choices: rows in a table, or key-value pairs.
 */
namespace Siemens.Welrator.Safety.Printing
{
    public enum IntendedLayout
    {
        Table,
        KeyValue
    }
}
