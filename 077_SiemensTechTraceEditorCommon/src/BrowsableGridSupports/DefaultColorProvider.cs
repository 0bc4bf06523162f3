/*
 * Chooses a default display color for a new trace signal by counting how often each entry of a
 * fixed color table is already used by the given signals and taking the least used one. ColorItem
 * only pairs a table color with that usage count during the choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.BrowsableGridSupports
{
    /// <summary>
    /// Holds one table color together with the number of signals whose DisplayColor equals it.
    /// </summary>
    internal sealed class ColorItem
    {
        public ColorItem(Color displayColor, int count)
        {
            DisplayColor = displayColor;
            Count = count;
        }

        public Color DisplayColor { get; }

        public int Count { get; }
    }

    internal static class DefaultColorProvider
    {
        /// <summary>
        /// Candidate colors in preference order; when usage counts tie, the entry listed earlier
        /// wins.
        /// </summary>
        private static readonly IList<Color> s_DefaultColors = new List<Color>
        {
            Color.FromArgb(255, 255, 37, 87),
            Color.FromArgb(255, 0, 0, 255),
            Color.FromArgb(255, 0, 186, 65),
            Color.FromArgb(255, 164, 82, 0),
            Color.FromArgb(255, 255, 0, 255),
            Color.FromArgb(255, 0, 150, 228),
            Color.FromArgb(255, 160, 213, 0),
            Color.FromArgb(255, 255, 128, 0),
            Color.FromArgb(255, 170, 0, 255),
            Color.FromArgb(255, 1, 208, 208),
            Color.FromArgb(255, 190, 167, 113),
            Color.FromArgb(255, 128, 128, 255),
            Color.FromArgb(255, 255, 192, 0),
            Color.FromArgb(255, 243, 148, 148),
            Color.FromArgb(255, 255, 255, 0),
            Color.FromArgb(255, 0, 255, 255)
        };

        /// <summary>
        /// Throws when signals is null; the signals are counted once per table color, so a lazily
        /// built sequence is enumerated that many times.
        /// </summary>
        public static Color DefaultColor(int index, IEnumerable<ITraceConfigurationSignal> signals)
        {
            ExceptionHelper.ThrowIfNull(signals, nameof(signals));

            // OrderBy is a stable sort, so among equally used colors the first in the table is
            // returned; for example, if the first two colors are each used once and the third is
            // unused, the third is returned.
            return s_DefaultColors.Select(color => new ColorItem(color, signals.Count(s => s.DisplayColor == color)))
                   .OrderBy(color => color.Count)
                   .FirstOrDefault()
                   ?.DisplayColor ?? s_DefaultColors[index % s_DefaultColors.Count];
        }
    }
}
