/*
 * Declares a quick navigation solution provider, the ReproductionModes flags and a delegate for
 * sort condition changes.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    public interface IQuickNavigateSolutionProvider
    {
        IHmiObjects Manager { get; set; }

        IHmiObjectMemberSelector Selector { get; set; }

        string ColumnIdentifier { get; set; }

        string Pattern { get; set; }

        int MaxSolutionCount { get; set; }

        IList GetSolution();
    }

    /// <summary>
    /// Forbidden, UnspecifiedArea and UnspecifiedFormat are all zero, so HasFlag with any of them
    /// is true for every value; as an example of combined bits, Allowed | Body | Text is 1 + 4 +
    /// 256 = 261.
    /// </summary>
    [Flags]
    public enum ReproductionModes
    {
        Forbidden = 0,
        Allowed = 1,
        UnspecifiedArea = 0,
        RowHeader = 2,
        Body = 4,
        Margin = 8,
        Main = 16,
        UnspecifiedFormat = 0,
        Text = 256,
        GridFormat = 512,
        UtahObjects = 1024,
        SerializedObject = 2048,
        CommaSeparatedValue = 4096,
        OtherFormat = 8192,
        Move = 0x4000,
        NotPossible = 0x8000
    }

    public delegate void SortConditionChangeEventHandler(object sender, SortConditionChangeEventArgs args);
}
