/*
 * Builds the grid column layout for a channels overview from the parameter list of the first child
 * channel, so every row shares that one layout. Each parameter becomes a sortable column. After
 * each parameter whose 1-based position appears in the container's separator list, a narrow,
 * empty, read-only column is inserted. When the container reports channel grouping, the first
 * column shows the hierarchy and a header row spanning column ranges is built. That header row is
 * handed out through GetService, which returns null until column creation has run with grouping.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using S = Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
	internal class ChannelsOverviewColumnSupport : StandardColumnSupport, IServiceProvider
	{
		/// <summary>
		/// Set only by OnCreateColumnInfos, and only when grouping is on and at least one column
		/// exists; otherwise it stays null.
		/// </summary>
		private IAdditionalHeaderRows m_AdditionalHeaderRows;

		public ChannelsOverviewColumnSupport(IBrowsable rootObjectsParent, IGenericBrowser genericBrowser) : base(rootObjectsParent, genericBrowser) { }

		/// <summary>
		/// Answers only IAdditionalHeaderRows requests and returns null for every other service
		/// type.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IAdditionalHeaderRows))
				return m_AdditionalHeaderRows;
			return null;
		}

		protected override IList<BrowsableGridColumnInfo> OnCreateColumnInfos()
		{
			ChannelCellInfoProvider channelCellInfoProvider = new ChannelCellInfoProvider();
			IList<BrowsableGridColumnInfo> info = new List<BrowsableGridColumnInfo>();

			// Children are fetched including non-browsable ones, but only the first child is
			// inspected below, so all channels are assumed to have the same parameters.
			IBrowsableCollection channels = RootObjectsParent.GetRelatedObjects(new string[] { "GetChildBrowsables" }, null, null, new string[0], BrowsableCollectionBehavior.IncludeNonBrowsable);
			S.ICommonChannelsInfo commonChannelsContainerInfo = (S.ICommonChannelsInfo)RootObjectsParent;

			if (channels.Count > 0)
			{
				// The channel is dereferenced without a check, so the first child must implement
				// IChannelInfo; if the property container cast fails, editors get no property
				// type.
				S.IChannelInfo channel = channels[0] as S.IChannelInfo;
				IPropertyContainer pc = channel as IPropertyContainer;
				// 1-based parameter position, compared against ParameterSeparator entries and used
				// to name the separator columns.
				byte j = 1;

				foreach (S.IChannelParameterInfo channelDetailsParams in channel.ChannelParamtersInfos)
				{
					IPropertyAdapter channelDetails = pc != null ? pc[channelDetailsParams.Name.ToString()] : null;

					BrowsableGridColumnInfo gridColInfo = new BrowsableGridColumnInfo();

					gridColInfo.ColumnName = GetColumnName(channelDetailsParams.Name.ToString());

					gridColInfo.DisplayStyle = channelCellInfoProvider.ProvideDisplayStyle(channelDetailsParams.Style);
					gridColInfo.ColumnWidth = channelCellInfoProvider.GetColumnWidth(channelDetailsParams.Style);

					gridColInfo.Caption = channelDetailsParams.Name.ToString();
					gridColInfo.AllowAutoFillout = true;
					gridColInfo.CellPainter = channelCellInfoProvider.CreateCellPainter(channelDetailsParams.Style);
					gridColInfo.CellEditor = channelCellInfoProvider.CreateCellEditor(channelDetailsParams.Style, channelDetails?.PropertyType);

					// Only the first parameter column is locked, and with grouping it also carries
					// the tree.
					if (j == 1)
					{
						if (commonChannelsContainerInfo.HasChannelGrouping)
						{
							gridColInfo.DisplaysHierarchy = true;
						}

						gridColInfo.Lock = true;
					}

					//set comparer
					gridColInfo.SetAscendingSorter(new BrowsingSorter(new SortOrder(gridColInfo.ColumnName, SortDirection.Ascending)));

					info.Add(gridColInfo);

					// Example: parameters A, B and C with separators {2} yield the columns A, B,
					// Dummy2 and C.
					if (commonChannelsContainerInfo.ParameterSeparator.Contains(j))
					{
						BrowsableGridColumnInfo lineGridColInfo = new BrowsableGridColumnInfo();
						lineGridColInfo.ColumnName = "Dummy" + j.ToString();
						lineGridColInfo.ColumnWidth = 10;

						lineGridColInfo.CellPainter = new StringCellPainter();
						lineGridColInfo.CellEditor = null;
						lineGridColInfo.AllowResize = false;
						lineGridColInfo.ReadOnly = true;
						lineGridColInfo.Caption = string.Empty;

						info.Add(lineGridColInfo);
					}

					j++;
				}
			}

			if (commonChannelsContainerInfo.HasChannelGrouping && info.Count > 0)
			{
				m_AdditionalHeaderRows = new AdditionalHeaderRows()
				{
					FirstRowInfo = CreateRowHeader(commonChannelsContainerInfo, info)
				};
			}

			return info;
		}

		private HeaderRowInfo CreateRowHeader(S.ICommonChannelsInfo parentChannelsOverviewInfo, IList<BrowsableGridColumnInfo> gridColumnInfos)
		{
			HeaderRowInfo firstRowInfo = new HeaderRowInfo();

			List<string> strBeginRange = new List<string>();
			List<string> strHeader = new List<string>();
			List<MultiLanguageString> strMulti = new List<MultiLanguageString>();
			for (int i = 0; i < parentChannelsOverviewInfo.ParameterSeparator.Count; i++)
			{
				// Separator values index the final column list, which already contains the
				// inserted separator columns. In the example above, separator 2 picks Dummy2.
				// ColumnHeaders needs at least as many entries as ParameterSeparator.
				strBeginRange.Add(gridColumnInfos[parentChannelsOverviewInfo.ParameterSeparator[i]].ColumnName);
				strHeader.Add(parentChannelsOverviewInfo.ColumnHeaders[i].ToString());
				strMulti.Add(parentChannelsOverviewInfo.ColumnHeaders[i]);
			}

			// Each group runs from its start column to the next group's start, and the last group
			// ends at the final column, for example from Dummy2 to C.
			for (int i = 0; i < parentChannelsOverviewInfo.ParameterSeparator.Count; i++)
			{
				// Last column
				firstRowInfo.Add(new HeaderColumnInfo(strHeader[i],
					strMulti[i],
					strBeginRange[i],
					(i == parentChannelsOverviewInfo.ParameterSeparator.Count - 1) ? gridColumnInfos[gridColumnInfos.Count - 1].ColumnName : strBeginRange[i + 1]));
			}

			return firstRowInfo;
		}

		/// <summary>
		/// Strips a trailing bracketed suffix, so "Value[3]" becomes "Value", while the caption
		/// keeps the full name. A name ending in ']' must contain '[', otherwise Remove receives -1
		/// and throws.
		/// </summary>
		private string GetColumnName(string columnName)
		{
			if (columnName.EndsWith("]"))
			{
				int Position = columnName.IndexOf("[");
				return columnName.Remove(Position);
			}
			else
			{
				return columnName;
			}

		}

	}
}
