using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.Internal;
 
/// <summary>
/// Factory for new failsafe objects.
/// </summary>
/// <typeparam name="TFrom">Base type of the input parameter.</typeparam>
public interface IAbstractFailsafeObjectFactory<in TFrom> where TFrom : class 
{
   
    /// <summary>
    /// Creates a failsafe object of type <typeparamref name="T"/> from the given <paramref name="obj"/>.
    /// </summary>
    /// <exception cref="FWrongTypeException">Creation not possible because the type of <paramref name="obj"/> is invalid for the destination object.</exception>
    /// <exception cref="FException">Creation not possible because of other problems.</exception>
    T Create<T>(TFrom obj) where T : class, IFObject;

    /// <summary>
    /// Creates a collection of failsafe objects of type <typeparamref name="T"/> from the given <paramref name="objects"/>.
    /// </summary>
    /// <exception cref="FWrongTypeException">Creation not possible because the type of one of the <paramref name="objects"/> is invalid for the destination object.</exception>
    /// <exception cref="FException">Creation not possible because of other problems.</exception>
    IEnumerable<T> Create<T>(IEnumerable<TFrom> objects) where T : class, IFObject;

    /// <summary>
    /// Tries to create a failsafe object of type <typeparamref name="T"/> from the given <paramref name="obj"/>.
    /// </summary>
    /// <returns><c>true</c> if new object could be created, <c>false</c> otherwise.</returns>
    bool TryCreate<T>(TFrom obj, out T failsafeObject) where T : class, IFObject;
 
    /// <summary>
    /// Tries to create a failsafe object of type <typeparamref name="T"/> from the given <paramref name="obj"/>.
    /// </summary>
    /// <returns>Option object containing created failsafe object if function was successful. Empty option otherwise.</returns>
    Option<T> TryCreate<T>(TFrom obj) where T : class, IFObject;
 
    /// <summary>
    /// Tries to create a list of failsafe objects of type <typeparamref name="T"/> from given <paramref name="objects"/>.
    /// If creation of one of the <paramref name="objects"/> fails, it will be ignored.
    /// </summary>
    /// <returns>List of created objects.</returns>
    IEnumerable<T> TryCreateList<T>(IEnumerable<TFrom> objects) where T : class, IFObject;
}
