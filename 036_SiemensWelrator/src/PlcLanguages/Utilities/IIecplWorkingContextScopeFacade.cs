using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  /// Retrieves information about the current context and allows comparing the current persistence / scope of the block with a specific value.
  /// </summary>
  public interface IIecplWorkingContextScopeFacade
  {
    /// <summary>
    /// Determines whether the block is inside a library environment.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns><c>true</c> if the block is inside typical library environment; otherwise, <c>false</c>.</returns>
    bool IsInsideLibraryEnvironment(ICoreObject block);

    /// <summary>
    /// Determines whether the block is inside the master copies.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns><c>true</c> if the block is inside typical master copies environment; otherwise, <c>false</c>.</returns>
    bool IsInsideMasterCopies(ICoreObject block);

    /// <summary>
    /// Determines whether the block is inside the type library.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns><c>true</c> if the block is inside typical type library environment; otherwise, <c>false</c>.</returns>
    bool IsInsideTypeLibrary(ICoreObject block);

    /// <summary>
    /// Determines whether the specified context object is a memory card context.
    /// </summary>
    /// <param name="contextObject">The context object.</param>
    /// <returns><c>true</c> if the specified context object is a memory card context; otherwise, <c>false</c></returns>
    bool IsMemoryCardContext(ICoreObject contextObject);

    /// <summary>
    /// Determines whether the specified context object is a micro memory card context.
    /// </summary>
    /// <param name="contextObject">The context object.</param>
    /// <returns><c>true</c> if the specified context object is a memory card context; otherwise, <c>false</c></returns>
    bool IsMicroMemoryCardContext(ICoreObject contextObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   from the type MemoryCard or IEC1131Persistence.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    /// <c>true</c> if is scope card reader otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeCardReader(ICoreObject scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   from the type Library or LibraryGraph.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    /// <c>true</c> if is scope global library otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeLibrary(ICoreObject scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   from the type LifeList.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    /// <c>true</c> if is scope life list otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeLifeList(ICoreObject scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   from the type MemoryCardFile.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    /// <c>true</c> if is scope memory card file otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeMemoryCardFile(ICoreObject scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   NOT from the type Offlinecontext.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    ///   <c>true</c> if is scope not offline; otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeNotOffline(IWorkingContext scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   NOT from the type Offlinecontext.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    ///   <c>true</c> if is scope not offline; otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeNotOffline(ICoreObject scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   from the type Offlinecontext.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    ///   <c>true</c> if is scope offline; otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeOffline(IWorkingContext scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   from the type Offlinecontext.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    ///   <c>true</c> if is scope offline; otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeOffline(ICoreObject scopeObject);

    /// <summary>
    ///   Checks if the given scopeObject is from the type IWorkingContext and
    ///   from the type Project or CachedProject.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>
    /// <c>true</c> if is scope project otherwise, <c>false</c>.
    /// </returns>
    bool IsScopeProject(ICoreObject scopeObject);

    /// <summary>
    /// Determines whether the specified context object is a simatic memory card context.
    /// </summary>
    /// <param name="contextObject">The context object.</param>
    /// <returns><c>true</c> if the specified context object is a memory card context; otherwise, <c>false</c></returns>
    bool IsWelratorMemoryCardContext(ICoreObject contextObject);

    /// <summary>
    /// Gets the core scope.
    /// </summary>
    /// <param name="scopeObject">The scope object.</param>
    /// <returns>  scope item value (empty if not available)</returns>
    string GetCoreScope(ICoreObject scopeObject);
  }
}
