/*
 * A public class that declares no fields, properties or methods.
 */
namespace Siemens.Welrator.Safety.Interface.KnowHow.Objects
{
    public class LibraryTypeLibTypeID
    {
    }
}
