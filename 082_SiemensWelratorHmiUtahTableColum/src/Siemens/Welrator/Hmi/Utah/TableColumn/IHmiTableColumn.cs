using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
	/// <summary>A column of a table view: its source (tag or log entry), its name and the columns it may take.</summary>
	public interface IHmiTableColumn : IHmiObject
	{
		/// <summary>The text of the column's name.</summary>
		HmiObjectHandle DisplayName { get; }

		TableColumnType SourceType { get; }

		/// <summary>The tag the column shows.</summary>
		HmiObjectHandle Tag { get; }

		/// <summary>The log entry the column shows.</summary>
		HmiObjectHandle ArchiveEntry { get; }

		HmiObjectHandle Archive { get; set; }

		int MaxNumOfColumns { get; }
	}
}
