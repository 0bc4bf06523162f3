/*
 * Folder business logic for user subfolders. It adds no behaviour of its own: the constructor
 * passes the working context to FolderBLObject, and the single override, GetData, forwards every
 * argument to the base and returns that list unchanged, so results match the base folder logic
 * exactly.
 */
using System.Collections;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Messaging;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.FrameApplication.FrameApplicationInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
// ReSharper disable LocalizableElement

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Class UserSubfolderFolderBLObject
  /// </summary>
  internal class UserSubfolderFolderBLObject : FolderBLObject
  {
    #region Constructors

    /// <summary>
    /// Standard constructor
    /// </summary>
    /// <param name="workingContext">The working context of the dlc in which this object is created.</param>
    public UserSubfolderFolderBLObject(IWorkingContext workingContext)
      : base(workingContext)
    {
    }


    #endregion Constructors

    #region Additional members

    /// <summary>
    /// A pass-through: the list comes straight from the base GetData with the same folder object,
    /// type, context, options and query, and nothing is filtered, added or reordered.
    /// </summary>
    public override IList GetData(IFolderObject folderObject,
                                  IFolderObjectType objectType,
                                  ICoreObject context,
                                  GetDataOptions options,
                                  string query)
    {
      IList folderObjectList = base.GetData(folderObject, objectType, context, options, query);
      return folderObjectList;
    }



    #endregion Additional members
  }
}
