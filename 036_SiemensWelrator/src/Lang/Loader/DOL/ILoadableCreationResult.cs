using System.Collections.Generic;
using Siemens.Welrator.Lang.Make;
namespace Siemens.Welrator.Lang.Loader.DOL;

/// <summary>
/// This interface describes messages from a loadable creation service.
/// </summary>
public interface ILoadableCreationResult
{
    /// <summary>
    /// Indicates whether the services operation has succeeded or not.
    /// </summary>
    bool Success { get; }

    /// <summary>
    /// The identifier of a service that generated the result.
    /// </summary>
    string ServiceId { get; }

    /// <summary>
    /// Identifies the message to display. This is supposed to be a key in our XLIFF files.
    /// </summary>
    /// <remarks>Instead of using localized strings within the services, we switch to
    /// ids here. This is like we already do it for <see cref="T:Siemens.Simatic.Lang.Build.DOLExternal.IMakeService"/>.</remarks>
    string MessageId { get; }

    /// <summary>
    /// Parameters to insert into the localized message. This is like we already do
    /// it for <see cref="T:Siemens.Simatic.Lang.Build.DOLExternal.IMakeService"/>.
    /// </summary>
    /// <remarks>Do not localize strings given with parameters (e.g. a BlockName!).</remarks>
    IEnumerable<string> Parameters { get; }
}
