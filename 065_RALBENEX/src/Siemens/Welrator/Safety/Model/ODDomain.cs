/*
 * An empty class with no members beyond its default constructor.
 */
namespace Siemens.Welrator.Safety.Model
{
    public class ODDomain
    {
    }
}
