/*
 * Builds IChangeDescription records for debug tracing from five kinds of input: a changed object,
 * an attribute change, a link change, a block interface change entry and a named value type
 * change. Each public extension method checks its arguments for null and derives the text fields.
 * It then passes them, with one fixed category string, to the ChangeDescription constructor and
 * fills the unused trailing slots with empty strings. Link change text is built in a single static
 * StringBuilder that every call shares and that is cleared before each use.
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Diese Hilfsklasse kann verwendet werden, um eine Änderungsbeschreibung aus einem Objekt sowie auch einer Assoziation und Attribute-Änderungen zu produzieren,
    /// welche anschaulich für einen Debug Trace verwendet werden kann.
    /// </summary>
    public static class ChangeDescriptionGenerator
    {
        #region private fields

        /// <summary>
        /// Category strings that head each description. Each public overload uses exactly one of
        /// them, so a trace reader can tell the kind of input apart.
        /// </summary>
        private static string s_SCategoryAttribute = "Attribute";
        private static string s_SCategoryRelation = "Relation";
        private static string s_SCategoryObject = "Object";
        private static string s_SCategoryBlockInterfaceEvent = "BlockInterface-Event";
        private static string s_SCategoryNvtEvent = "NVT-Event";

        /// <summary>
        /// Reused by GetLinkChangeDescriptionText on every call. Its content is only meaningful
        /// between the Clear and the ToString in that method.
        /// </summary>
        private static StringBuilder s_SStringBuilder = new StringBuilder();

        #endregion private fields

        #region public methods

        /// <summary>
        /// Describes a changed object as a whole. The description text is the object name, or an
        /// empty string when the name is null, followed by the name and the object type text. No
        /// old value exists here, so that slot is empty.
        /// </summary>
        public static IChangeDescription GetChangeDescription(this IChangedObject changedObject)
        {
            if (changedObject == null)
            {
                throw new ArgumentNullException(nameof(changedObject));
            }

            return new ChangeDescription(s_SCategoryObject,
                                         string.Empty,
                                         GetAttributeChangeDescriptionText(changedObject),
                                         changedObject.Name,
                                         changedObject.ObjectType.ToString(),
                                         "",
                                         "",
                                         "");
        }

        private static string GetAttributeChangeDescriptionText(IChangedObject changedObject)
        {
            return changedObject.Name ?? "";
        }

        /// <summary>
        /// Describes a single attribute change. The old value is rendered with ToString and stays
        /// null when GetOldValue returns null. The text joins the attribute set and the attribute
        /// name: set full name "A.B" and attribute "C" give "A.B.C".
        /// </summary>
        public static IChangeDescription GetChangeDescription(this IAttributeChange attrChange)
        {
            if (attrChange == null)
            {
                throw new ArgumentNullException(nameof(attrChange));
            }

            return new ChangeDescription(s_SCategoryAttribute,
                                         attrChange.GetOldValue()?.ToString(),
                                         GetAttributeChangeDescriptionText(attrChange),
                                         attrChange.AttributeName,
                                         attrChange.AttributeSetInfo.FullName,
                                         "",
                                         "",
                                         "");
        }

        private static string GetAttributeChangeDescriptionText(IAttributeChange attrChange)
        {
            return attrChange.AttributeSetInfo.FullName + "." + attrChange.AttributeName;
        }

        /// <summary>
        /// Describes an added or removed link. The destination name, type full name and id go into
        /// the record, and the IsAdded and IsRemoved flags are stored as "True" or "False" text
        /// from bool.ToString.
        /// </summary>
        public static IChangeDescription GetChangeDescription(this ILinkChange linkChange)
        {
            if (linkChange == null)
            {
                throw new ArgumentNullException(nameof(linkChange));
            }

            var linkDestinationName = linkChange.LinkDestination.GetCoreAttributes(true).Name;
            var linkDestinationTypeFullName = linkChange.LinkDestination.GetObjectType().FullName;

            return new ChangeDescription(s_SCategoryRelation,
                                         string.Empty,
                                         GetLinkChangeDescriptionText(linkChange),
                                         linkDestinationName,
                                         linkDestinationTypeFullName,
                                         linkChange.LinkDestination.Id.ToString(),
                                         linkChange.IsAdded.ToString(),
                                         linkChange.IsRemoved.ToString());
        }

        private static string GetLinkChangeDescriptionText(ILinkChange linkChange)
        {
            var linkDestinationName = linkChange.LinkDestination.GetCoreAttributes(true).Name;
            var linkDestinationTypeFullName = linkChange.LinkDestination.GetObjectType().FullName;
            // Added wins over removed when both flags are set. When neither flag is set, the text
            // ends in "?".
            var linkChangeDescription = linkChange.IsAdded ? "added" : (linkChange.IsRemoved ? "removed" : "?");

            // Clear is required because the builder is static and still holds the text of the
            // previous link description.
            s_SStringBuilder.Clear();
            s_SStringBuilder.AppendFormat("\"{0}\"", linkChange.Relation.FullName);
            // Without a destination name the " to ..." part is left out. With a name the result
            // reads, for relation R, destination D, type T and IsAdded: "R" to "D" of type "T" has
            // been added.
            if (!string.IsNullOrEmpty(linkDestinationName))
            {
                s_SStringBuilder.AppendFormat(" to \"{0}\" ", linkDestinationName);
            }
            s_SStringBuilder.AppendFormat("of type \"{0}\" has been {1}",
                                          linkDestinationTypeFullName,
                                          linkChangeDescription);
            return s_SStringBuilder.ToString();
        }

        /// <summary>
        /// Describes one block interface change entry, and both arguments are required. The
        /// enriched changed object supplies the object description. The entry supplies the old
        /// value, the changed data and the operation as enum text, and a null entry description
        /// becomes an empty string.
        /// </summary>
        public static IChangeDescription GetChangeDescription(this IBlockInterfaceChangeInformation blockInterfaceChangeInformation, IBlockInterfaceChangedObject changedObjectEnriched)
        {
            if (blockInterfaceChangeInformation == null)
            {
                throw new ArgumentNullException(nameof(blockInterfaceChangeInformation));
            }

            if (changedObjectEnriched == null)
            {
                throw new ArgumentNullException(nameof(changedObjectEnriched));
            }

            return new ChangeDescription(s_SCategoryBlockInterfaceEvent,
                                         blockInterfaceChangeInformation.OldValue,
                                         blockInterfaceChangeInformation.Description ?? "",
                                         changedObjectEnriched.Description,
                                         blockInterfaceChangeInformation.ChangedData,
                                         blockInterfaceChangeInformation.OperationOfChange.ToString(),
                                         "",
                                         "");
        }

        /// <summary>
        /// Describes a named value type change for the enriched changed object. The named value
        /// type name and the ChangedContent text are passed after the object description.
        /// </summary>
        public static IChangeDescription GetChangeDescription(this IChangeInfoNamedValueType nvtChangeInformation, IChangedObject changedObjectEnriched)
        {
            if (nvtChangeInformation == null)
            {
                throw new ArgumentNullException(nameof(nvtChangeInformation));
            }

            if (changedObjectEnriched == null)
            {
                throw new ArgumentNullException(nameof(changedObjectEnriched));
            }

            // With two changed named values A and B, the first string is "A:<A's ToString>,B:<B's
            // ToString>" and the second is "A,B". An empty change list yields two empty strings.
            return new ChangeDescription(s_SCategoryNvtEvent,
                                         string.Join(",", nvtChangeInformation.ChangedNamedValues.Select(t => $"{t.NamedValue.Name}:{t.NamedValue}")),
                                         string.Join(",", nvtChangeInformation.ChangedNamedValues.Select(t => t.NamedValue.Name)),
                                         changedObjectEnriched.Description,
                                         nvtChangeInformation.NamedValueType.Name,
                                         nvtChangeInformation.ChangedContent.ToString(),
                                         "",
                                         "");
        }

        #endregion public methods
    }
}
