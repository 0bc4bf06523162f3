/*
 * Works out where the project options file sits, inside the SPL folder under the project's
 * intermediate folder, and opens it for writing or reading. Each open method returns null instead
 * of throwing when the folder or file cannot be reached. Both methods resolve the path through
 * GetProjectOptionsFile on each call. They are virtual, so a subclass can wrap the returned
 * stream. The provider keeps no reference to the stream, so the caller owns it.
 */
using System;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using ProjectFolderArchitecture = Siemens.Automation.ProjectManager.ProjectFolderArchitecture;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
  /// <summary>
  /// Provider for an output/input stream for project options.
  /// </summary>
  internal class ProjectOptionStreamProvider : IProjectOptionStreamProvider
  {
    const string c_ProjectOptionsFolder = "SPL";
    const string c_ProjectOptionsFile = "options.json";

    private readonly ICorePersistence m_Persistence;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectOptionStreamProvider"/> class.
    /// </summary>
    /// <param name="persistence">The core persistence.</param>
    public ProjectOptionStreamProvider(ICorePersistence persistence)
    {
      // A null persistence fails here, so GetProjectOptionsFile can read ProjectPath without
      // checking.
      m_Persistence = persistence ?? throw new ArgumentNullException(nameof(persistence));
    }

    /// <summary>
    /// Creates an output/input stream.
    /// </summary>
    /// <returns>The result stream.</returns>
    public virtual Stream CreateOutStream()
    {
      FileInfo file = GetProjectOptionsFile();
      // Without a parent directory there is no folder to create the file in, so no stream is
      // returned.
      if (file.Directory == null)
        return null;

      if (!file.Directory.Exists)
      {
        try
        {
          // Creates any missing parent folders as well. An I/O or access failure gives null
          // instead of an exception.
          file.Directory.Create();
        }
        catch (IOException)
        {
          return null;
        }
        catch (UnauthorizedAccessException)
        {
          return null;
        }
      }

      try
      {
        // FileMode.Create truncates an existing file, so each write fully replaces the stored
        // options.
        return file.Open(FileMode.Create, FileAccess.Write);
      }
      catch (FileNotFoundException)
      {
      }
      catch (UnauthorizedAccessException)
      {
      }
      catch (DirectoryNotFoundException)
      {
      }
      catch (IOException)
      {
      }

      return null;
    }

    /// <summary>
    /// Creates an output/input stream.
    /// </summary>
    /// <returns>The result stream.</returns>
    public virtual Stream CreateInStream()
    {
      FileInfo file = GetProjectOptionsFile();
      // A missing file gives null before any open is tried. Failures while opening below also give
      // null.
      if (!file.Exists)
        return null;

      try
      {
        return file.Open(FileMode.Open, FileAccess.Read);
      }
      catch (UnauthorizedAccessException)
      {
      }
      catch (DirectoryNotFoundException)
      {
      }
      catch (IOException)
      {
      }

      return null;
    }

    /// <summary>
    /// Gets the project options file.
    /// </summary>
    /// <returns>
    /// The project options file.
    /// </returns>
    private FileInfo GetProjectOptionsFile()
    {
      string projectDataFolder = Path.Combine(ProjectFolderArchitecture.SysFolder, ProjectFolderArchitecture.DataName);
      // Every occurrence of SysFolder combined with DataName is removed from ProjectPath. What
      // remains is the base the intermediate folder is resolved against.
      string lastNameOfProjectFolder = m_Persistence.ProjectPath.Replace(projectDataFolder, null);

      string projectOptionsFolder = Path.Combine(lastNameOfProjectFolder,
                                                 ProjectFolderArchitecture.IntermediateFolder,
                                                 c_ProjectOptionsFolder);

      // The result is that base, then IntermediateFolder, then SPL, then options.json.
      string projectOptionsFile = Path.Combine(projectOptionsFolder, c_ProjectOptionsFile);

      return new FileInfo(projectOptionsFile);
    }
  }
}
