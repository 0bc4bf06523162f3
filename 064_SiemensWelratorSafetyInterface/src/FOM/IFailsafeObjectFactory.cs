using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>Concrete factory interface for failsafe objects something like stand alone; that result always in <see cref="IFObject"/> or inherited one.
  /// <b>Use this interface to create safety objects</b>
  /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b></summary>
  public interface IFailsafeObjectFactory : IFailsafeCoreObjectFactory
  {
    /// <summary>Uncheked create an object instance of type T. 
    /// Check is the obj a failsafe or failsafe inherited object!</summary>
    /// <typeparam name="T">Type of object to create</typeparam>
    /// <param name="obj">Failsafe object</param>
    /// <returns>Managed object of type T</returns>
    /// <exception cref="System.ArgumentException">obj is not a failsafe object or not cached</exception>
    T Create<T>(IFObject obj) where T : class, IFObject;

    /// <summary>Check if obj is a failsafe object of type T. TryCreate is less expensiv in case of exceptions.</summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj"></param>
    /// <param name="decoration"></param>
    /// <returns></returns>
    bool TryCreate<T>(IFObject obj, out T decoration) where T : class, IFObject;

    /// <summary>
    /// Create an collection of FObjects instances that obj contains. TryCreate is less expensiv in case of exceptions.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="objects"></param>
    IEnumerable<T> TryCreate <T>(IEnumerable<IFObject> objects) where T : class, IFObject;

    /// <summary>Delete a collection of objects</summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="objects"></param>
    void Delete<T>(IEnumerable<T> objects) where T : class, IFObject;
  }
}
