/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace Siemens.Welrator.OpcUa.BusinessLogic.DataHandler
{
    public class BaseTable
    {
    }
}
