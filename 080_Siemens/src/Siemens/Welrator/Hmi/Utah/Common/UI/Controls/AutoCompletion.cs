/*
 * Declares the contract between an auto-completion control and a source of suggestions. A provider
 * is configured through write-only properties: filter text, type descriptor context, expected
 * type, an extra member selector and validity callbacks. Its results are read through Count and
 * the indexer. Each solution supplies its value, display text, tooltip and icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    internal delegate void CompletionSolutionsAvailable_Delegate();

    public interface IAutoCompleteSolution
    {
        object Solution { get; }

        string DisplayString { get; }

        string ToolTip { get; }

        Icon DisplayIcon { get; }
    }

    public interface IAutoCompletionSelectedSolution
    {
        object Solution { set; }
    }

    public interface IAutoCompletionSolutionProvider
    {
        string Filter { set; }

        ITypeDescriptorContext TypeDescriptorContext { set; }

        Type CompletionType { set; }

        IHmiObjectMemberSelector AdditionalSelector { set; }

        IPropertyValid[] SolutionValidCallback { set; }

        int Count { get; }

        IAutoCompleteSolution this[int index] { get; }

        void FreeResources();

        event EventHandler SolutionsAvailable;
    }
}
