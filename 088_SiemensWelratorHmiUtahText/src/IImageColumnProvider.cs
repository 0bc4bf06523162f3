using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Common.TypedMessageBus;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Text.Helper;
using Siemens.Welrator.Hmi.Utah.Text.Interfaces;
using Siemens.Welrator.Hmi.Utah.Text.TextUserControl.ImportExportWizard;
using Siemens.Welrator.Hmi.Utah.Text.Types;
using Siemens.Welrator.HmiEditor.Controller.DataTypes.ObservableCollections;
using Siemens.Welrator.HmiEditor.Controller.Events;
using Siemens.Welrator.HmiEditor.DeviceFramework.PublicInterface.DesignModel.Manager;
using Siemens.Welrator.HmiEditor.UI.Resources;
using Siemens.Welrator.HmiUtah.Commands;
using Siemens.Utah.Text.Framework.ManagerServices;
using Siemens.Utah.Text.Framework.Types;

namespace Siemens.Welrator.Hmi.Utah.Text;
/// <summary>
/// Contract for the column set of an image grid. The identifiers passed to GetColumnDescriptions,
/// NameColumnIdentifier and DefaultImageColumnIdentifier should name the same columns, so
/// implementations keep them consistent.
/// </summary>
public interface IImageColumnProvider
{
    /// <summary>
    /// Returns every column the image grid can show, built from the given image manager. Callers
    /// receive an array, so an implementation with no columns returns an empty array.
    /// </summary>
    HmiObjectColumn[] GetAllColumns(IImageManager mgr);

    /// <summary>
    /// Creates the set of column descriptions needed by the grid control for the given set of column identifiers.
    /// </summary>
    /// <param name="ColumnIdentifiers">The array of column identifiers to be created.</param>
    ColumnDescription[] GetColumnDescriptions(string[] ColumnIdentifiers);

    /// <summary>
    /// Gets the identifier of the name column
    /// </summary>
    string NameColumnIdentifier { get; }

    /// <summary>
    /// Gets the identifier of the image column.
    /// </summary>
    string DefaultImageColumnIdentifier { get; }

    /// <summary>
    /// Sets the sort conditions for the name column of the grid control
    /// </summary>
    void SetSortConditions (ColumnDescription colDesc);

    /// <summary>
    /// Updates the language cache within the provider
    /// </summary>
    void UpdateCache(ILanguage language);
}
