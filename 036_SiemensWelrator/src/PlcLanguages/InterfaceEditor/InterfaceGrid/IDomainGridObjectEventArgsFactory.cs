/*
 * Builds DomainGridObjectEventArgs for a domain grid object, with or without an extra attributes
 * collection.
 */
using Siemens.Automation.DomainServices;
using System.Collections.Specialized;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
    public interface IDomainGridObjectEventArgsFactory
    {
        DomainGridObjectEventArgs CreateDomainGridObjectEventArgs(IDomainGridObject doaminGridObject);

        /// <summary>
        /// This overload also passes the StringCollection of attributes along with the object.
        /// </summary>
        DomainGridObjectEventArgs CreateDomainGridObjectEventArgs(IDomainGridObject doaminGridObject, StringCollection attributes);
    }
}
