/*
 * Hosts text lists in the editor, showing them with TextListControl. For XML output, it writes
 * every text list under the folder named HmiTextListFolder, or a single text list item. Export and
 * import are handed to dedicated mapper objects, and the text list manager is fetched lazily from
 * ManagerHost. Item counting is not supported.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.CrossReference;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;

using Siemens.Welrator.Hmi.Utah.Localize;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// TextListSnapIn
	/// </summary>
    [UtahSnapIn]
    [UtahLocal]
    public class TextListSnapIn : ListSnapIn, IExportImport
    {
		/// <summary>
		/// The folder name must match exactly; any other folder produces no XML.
		/// </summary>
		private const string TextListFolderName = "HmiTextListFolder";

		/// <summary>
		/// FolderDelimiter only stores a value and starts as an empty string.
		/// </summary>
		private string folderDelimiter = string.Empty;

		public TextListSnapIn()
			: base( TypeResolver.TextList, typeof(TextListControl) )
		{
		}

		public string FolderDelimiter
		{
			get
			{
				return folderDelimiter;
			}
			set
			{
				folderDelimiter = value;
			}
		}

		public override void WriteXmlForFolder(
			XmlTextWriter xmlTextWriter, 
			string imagePath, 
			IHmiObject o)
		{
			IHmiFolder hmiFolder = o as IHmiFolder;
			if(hmiFolder != null && hmiFolder.Name == TextListFolderName)
			{
				// The using block disposes the sub-object collection once all lists are written.
				using (IHmiObjectCollection hmiObjCollection = hmiFolder.GetSubHmiObjects(TypeResolver.TextList))
				{
					// foreach casts each element to IHmiTextImageList, so an element of another
					// type throws InvalidCastException.
					foreach(IHmiTextImageList textList in hmiObjCollection)
					{                                          
						textList.WriteXml(xmlTextWriter, imagePath);
					}
				}
			}
		}

		public override void WriteXmlForItem(
			XmlTextWriter xmlTextWriter, 
			string imagePath, 
			IHmiObject hmiObject)
		{
            // Objects that are not text image lists are skipped without output.
            IHmiTextImageList textList = hmiObject as IHmiTextImageList;
            if(textList!=null)               
            {
				textList.WriteXml(xmlTextWriter, imagePath);
            }				
        }

		#region IExportImport

		IHmiObjectManagerDataAccess textListManagerDataAccess;
		private IHmiObjectManagerDataAccess  TextListManagerDataAccess
		{
			get
			{
				// The value is fetched once and then reused. A null result, including a manager
				// that fails the "as" cast, is looked up again on the next access.
				if(textListManagerDataAccess == null)
				{
					textListManagerDataAccess = ManagerHost[TypeResolver.TextList] as IHmiObjectManagerDataAccess;
				}
				return textListManagerDataAccess;
			}
		}

		IHmiObjects  textListManager;
		private IHmiObjects  TextListManager
		{
			get
			{
				if(textListManager == null)
				{
					textListManager = ManagerHost[TypeResolver.TextList];
				}
				return textListManager;
			}
		}

		#region IExportImport Members

		public int GetCountOfItems(System.Type hmiType, IHmiObject device, IHmiObjectHandleList items)
		{
			// Always throws, so callers cannot get item counts from this snap-in.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Exports the given text lists
		/// </summary>
		/// <param name="textWriter"></param>
		/// <param name="device"></param>
		/// <param name="items"></param>
        /// <param name="progressor"></param>
		public void Export(TextWriter textWriter, IHmiObject device, IEnumerable items, IProgressing progressor)
        {
            TextlistObjectModelToExportMapper exportMapper = new TextlistObjectModelToExportMapper();

            // A null progressor means export always runs; otherwise nothing is written once the
            // operation is already cancelled.
            if (progressor == null || progressor.IsCanceled == false)
            {
                // The items must actually be an IList<IHmiTextList>, because any other IEnumerable
                // makes this cast throw.
                exportMapper.Export(textWriter, device, (IList<IHmiTextList>)items, progressor);
            }
        }



		/// <summary>
		/// Imports text lists
		/// </summary>
		/// <param name="textReader"></param>
		/// <param name="device"></param>
		/// <param name="logger"></param>
		/// <param name="progressor"></param>
		/// <param name="useReplaceStrategy"></param>
		public ImportExportStatistics Import(TextReader textReader, IHmiObject device, ILogging logger, IProgressing progressor, bool useReplaceStrategy)
		{
			TextlistImportToObjectModelMapper importMapper = new TextlistImportToObjectModelMapper();
			// A new mapper is used for each call, and its statistics are returned unchanged.
			return importMapper.Import(textReader, device, logger, progressor, useReplaceStrategy);
		}
		#endregion



		#endregion

	}
}
