// Stands in for the host framework's object frame: the data of a change of the project's languages.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame
{
    public class CultureEventArgs : EventArgs
    {
        public CultureEventArgs(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; }
    }
}
