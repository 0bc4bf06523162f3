using System;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    /// <summary>
    /// The location of a feedback entry: the failsafe object it is about and the text shown for it. An entry's location
    /// is the object's name; a section's location is the object's name, or the title given for the section (a text or
    /// a feedback message with its parameters, e.g. the network of a block).
    /// </summary>
    public class PathObject : IPathObject, IEquatable<PathObject>
    {
        private PathObject(IFObject fObject, MultiLanguageString locationText)
        {
            FObject = fObject;
            LocationText = locationText;
        }

        /// <summary>
        /// The failsafe object the location is about (null for none).
        /// </summary>
        public IFObject FObject { get; }

        public MultiLanguageString LocationText { get; }

        public static IPathObject CreatePathObjectForEntry(IFObject fObject)
        {
            return new PathObject(fObject, new MultiLanguageString(GetName(fObject)));
        }

        public static IPathObject CreatePathObjectForSection(IFObject fObject)
        {
            return new PathObject(fObject, new MultiLanguageString(GetName(fObject)));
        }

        public static IPathObject CreatePathObjectForSection(IFObject fObject, string sectionText)
        {
            return new PathObject(fObject, new MultiLanguageString(sectionText ?? string.Empty));
        }

        public static IPathObject CreatePathObjectForSection(IFObject fObject, FeedbackMessage sectionMessage, params object[] messageParameters)
        {
            return new PathObject(fObject, FeedbackMessageMap.Default.GetFeedbackMessage(sectionMessage, messageParameters));
        }

        private static string GetName(IFObject fObject)
        {
            return fObject == null ? string.Empty : fObject.Name ?? string.Empty;
        }

        /// <summary>
        /// Two locations are equal when they are about the same object and show the same text.
        /// </summary>
        public bool Equals(PathObject other)
        {
            return other != null
                && Equals(FObject, other.FObject)
                && string.Equals(LocationText?.ToString(CultureInfo.InvariantCulture), other.LocationText?.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PathObject);
        }

        public override int GetHashCode()
        {
            return LocationText?.ToString(CultureInfo.InvariantCulture)?.GetHashCode() ?? 0;
        }
    }
}
