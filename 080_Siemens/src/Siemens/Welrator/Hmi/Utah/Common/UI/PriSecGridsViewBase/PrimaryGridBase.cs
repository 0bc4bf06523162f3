using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
	/// <summary>
	/// Abstract class that all grids that are connected to primary views classes have to
	/// derive from. This is the base implementation that is read agnostic that means no
	/// direct assumptions are made about the db layer that is used.
	/// To derive a grid that uses a db layer it is recommended to derive a db layer specific
	/// intermediate class from this class and then to derive the grids from those intermediate
	/// classes instead of deriving the grid from this class.
	/// </summary>
	public abstract class PrimaryGridBase : GridBase , IPrimaryGridBase
	{
		/// <summary>
		/// constructor that takes the type of the hmi class that is derived from
		/// <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject"/>
		/// </summary>
		/// <param name="hmiType"> the class that is used for data access</param>
		public PrimaryGridBase (Type hmiType):base(hmiType){}
		/// <summary>
		/// Constructor that takes the related hmi type as well as a specific resource manager into account
		/// </summary>
		/// <param name="hmiType"> the class that is used for data access</param>
		/// <param name="resourceManager">the ressourcemanager to be used for object resources</param>
		public PrimaryGridBase (Type hmiType, System.Resources.ResourceManager resourceManager):base(hmiType,resourceManager){}


		#region IPriGridBase implementation

		/// <summary>
		/// holds the secondary grid related to this grid
		/// </summary>
		public ISecondaryGridBase RightGridBase
		{
			get
			{
				return rightGridBase;
			}
			set
			{
				rightGridBase = value;
			}
		}

		/// <summary>
		///  This implementation fetches the Hmiobject that is sown in the middle cell
		/// after unwrapping the cells content
		/// </summary>
		/// <param name="selectedCells"></param>
		/// <returns></returns>
		protected override Row[] DoHandleGridSelection(Cell[] selectedCells)
		{
			// An empty selection returns null, not an empty array.
			int nCells = selectedCells.Length;
			if (nCells >0)
			{
				Row[] selectedRows = new Row[nCells];
				for (int nCell=0;nCell<nCells;nCell++)
				{
					Cell selectedCell = selectedCells[nCell];
					if (selectedCell!=null)
					{
						object referringObject = null;
						try
						{
							// A cell whose content cannot be read is logged and skipped, so its
							// entry in the result stays null.
							referringObject = selectedCell.CellData.Content.ReferringObject;
						}
						catch (SystemException exception)
						{
							PriSecGridsViewBaseDebug.LogException(this,exception);
						}
						if (referringObject != null)
						{
							IHmiObject hmiObject = referringObject as IHmiObject;
							if (hmiObject != null)
							{
								// Hmi objects are passed to the secondary grid as their handle,
								// any other object as it is; the last selected cell decides what
								// the secondary grid shows.
								this.rightGridBase.LeftSelectHmiObjectHandle = hmiObject.Handle;
							}
							else
							{
								this.rightGridBase.LeftSelectHmiObjectHandle = referringObject;
							}
							// The result lines up with the input by index; entries for null or
							// unreadable cells stay null.
							selectedRows[nCell]=selectedCell.AssociatedRow;
						}

					}
				}
				return selectedRows;
			}
			return null;
		}

		#endregion
		#region Private members

		/// <summary>
		/// the associated right grid
		/// </summary>
		private ISecondaryGridBase rightGridBase;
		#endregion
	}
}
