/*
 * Provides the range grid for text lists, passing its own type to the base, and reports a fixed
 * adapter identifier string.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for TextRangeGrid.
	/// </summary>
	internal class TextRangeGrid : RangeGridBase
	{
		public TextRangeGrid(): base(TypeResolver.TextList, typeof(TextRangeGrid))
		{
		}

		protected override string UtahGridAdapterId
		{
			get
			{
				return "8643A792-A339-46F1-8B4A-DF6CC411EC6D";
			}
		}
	}
}
