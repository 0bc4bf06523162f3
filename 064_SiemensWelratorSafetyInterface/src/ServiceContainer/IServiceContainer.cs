using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer
{
  /// <summary>
  /// This interface provides resolving capabilities for services that can be registered just like in a traditional Dependency Injection Container. Dispose needed to dispose all provided services.
  /// </summary>
  public interface IServiceContainer : IDisposable
  {

     /// <summary>
    /// The result may be null. In this case keep in mind to check the result of Resolve
    /// </summary>
    IDlcRegistrationOptions Register< TI >( string serviceId );

    /// <summary>
    /// Registers any service
    /// </summary>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <typeparam name="TF">Factory Implementation Class </typeparam>
    void Register< TI, TF >( )
                                where TI : class
                                where TF : AbstractFactory, TI;


    /// <summary>
    /// resolve all services of type TI
    /// </summary>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <returns></returns>
    IEnumerable<TI> ResolveMultiple< TI >( ) where TI : class;


    /// <summary>
    /// resolve all services of type TI with regarding the working context
    /// </summary>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <param name="workingContext">Enables work in various contexts, e.g. working on an offline copy of a projekt</param>
    /// <returns></returns>
    IEnumerable<TI> ResolveMultiple< TI >( IWorkingContext workingContext ) where TI : class;


    /// <summary>
    /// resolve all services of type TI wiith regardong the working context and the objects instance
    /// </summary>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <param name="coreObject">Only work on this object</param>
    /// <returns></returns>
    IEnumerable<TI> ResolveMultiple< TI >( ICoreObject coreObject ) where TI : class;

    /// <summary>
    /// resolve the Factory of the service the last registered for type TI
    /// </summary>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <exception cref="System.ArgumentNullException">Thrown, if no service is registered.</exception>
    /// <returns></returns>
    TI Resolve< TI >( ) where TI : class;

    /// <summary>
    /// resolve the Factory of the service the last registered for type TI with regarding to the working context
    /// </summary>
    /// <typeparam name="TI">Registered Interface</typeparam>
    /// <param name="workingContext">Enables work in various contexts, e.g. working on an offline copy of a projekt</param>
    /// <exception cref="System.ArgumentNullException">Thrown, if no service is registered.</exception>
    /// <returns></returns>
    TI Resolve< TI >( IWorkingContext workingContext ) where TI : class;

   /// <summary>
   /// resolve the Factory of the service the last registered for type TI with regarding to the working context and the objects instance
   /// </summary>
   /// <typeparam name="TI">Registered Interface</typeparam>
   /// <param name="coreObject">Only work on this object</param>
   /// <exception cref="System.ArgumentNullException">Thrown, if no service is registered.</exception>
   /// <returns></returns>
    TI Resolve< TI >( ICoreObject coreObject ) where TI : class;

    /// <summary>
    /// The build-in working context within the serviceContainer. Needed for Dispose function.
    /// </summary>
    IWorkingContext WorkingContext { get; }


  }
}
