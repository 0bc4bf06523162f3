using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

/// <summary>
/// Provides data for complex color changed events.
/// </summary>
public class ComplexColorChangedEventArgs(ComplexColor complexColor) : EventArgs
{
    /// <summary>
    /// Gets complex color
    /// </summary>
    public virtual ComplexColor ComplexColor { get; } = complexColor;
}
