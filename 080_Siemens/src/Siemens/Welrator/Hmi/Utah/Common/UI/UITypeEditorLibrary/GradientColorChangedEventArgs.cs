/*
 * Carries a GradientColor to handlers of gradient color change events, plus a flag telling whether
 * stop positions changed. The one-argument constructor leaves PositionsChanged false, so only the
 * two-argument one can report moved stops.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

/// <summary>
/// Provides data for the <see cref="GradientColorControlEditorForm.GradientColorChanged"/> event.
/// </summary>
public class GradientColorChangedEventArgs : EventArgs
{
    public GradientColorChangedEventArgs(GradientColor gradientColor)
    {
        this.GradientColor = gradientColor;
    }

    public GradientColorChangedEventArgs(GradientColor gradientColor, bool positionsChanged)
    {
        this.GradientColor = gradientColor;
        this.PositionsChanged = positionsChanged;
    }

    /// <summary>
    /// Gets gradient color
    /// </summary>
    public virtual GradientColor GradientColor { get; }

    public virtual bool PositionsChanged { get; }
}
