/*
 * Translates between the compile unit attribute enum and the model's attribute descriptors, in
 * both directions. For subscriptions, a list of enum values becomes a list of descriptors, and
 * AnyAttribute collapses that list to one wildcard. For incoming changes, a changed attribute is
 * matched back to an enum value, and a core-text backward relation maps to ElementComment. Static
 * helpers turn a merged change description into model attribute names or into
 * CompileUnitChangeTypes flags. Each descriptor is rebuilt on every read through the attribute-set
 * lookup passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Common.Notification.Objects;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal sealed class CompileUnitNotificationConverter
    {
        /// <summary>
        /// Given a type's full name, returns the attribute set from which each descriptor property
        /// below picks one attribute by name.
        /// </summary>
        private readonly Func<string, IAttributeSetInfo> m_GetAttributeSetInfoFunc;

        /// <summary>
        /// Title is backed by the Comment attribute of ICoreAttributes. Both Convert methods and
        /// GetAttributeNames rely on this pairing.
        /// </summary>
        private AttributeDescriptor Title => AttributeDescriptor.Create(m_GetAttributeSetInfoFunc(typeof(ICoreAttributes).FullName).Attributes[nameof(ICoreAttributes.Comment)]);

        /// <summary>
        /// This is a separate attribute from Title: the Comment attribute of
        /// ICompileUnitCommentData.
        /// </summary>
        private AttributeDescriptor Comment => AttributeDescriptor.Create(m_GetAttributeSetInfoFunc(typeof(ICompileUnitCommentData).FullName).Attributes[nameof(ICompileUnitCommentData.Comment)]);

        private AttributeDescriptor AdditionalData => AttributeDescriptor.Create(m_GetAttributeSetInfoFunc(typeof(ICompileUnitData).FullName).Attributes[nameof(ICompileUnitData.AdditionalData)]);

        private AttributeDescriptor Data => AttributeDescriptor.Create(m_GetAttributeSetInfoFunc(typeof(ICompileUnitData).FullName).Attributes[nameof(ICompileUnitData.Data)]);

        /// <summary>
        /// Language is backed by the ProgrammingLanguage attribute of ICompileUnitData, the same
        /// set that AdditionalData and Data use.
        /// </summary>
        private AttributeDescriptor Language => AttributeDescriptor.Create(m_GetAttributeSetInfoFunc(typeof(ICompileUnitData).FullName).Attributes[nameof(ICompileUnitData.ProgrammingLanguage)]);

        public CompileUnitNotificationConverter(Func<string, IAttributeSetInfo> getAttributeSetInfoFunc)
        {
            m_GetAttributeSetInfoFunc = getAttributeSetInfoFunc;
        }

        /// <summary>
        /// Converts subscribed <see cref="CompileUnitAttribute"/>s of a different subscriber to
        /// <see cref="AttributeDescriptor"/>s, which describe these attributes absolutely.
        /// </summary>
        /// <param name="compileUnitAttributes">a collection of compilUnitAttributes a subscriber subscribed to.</param>
        /// <returns>a collection of <see cref="AttributeDescriptor"/>s describing compileUnitAttributes</returns>
        internal IEnumerable<AttributeDescriptor> Convert(IEnumerable<CompileUnitAttribute> compileUnitAttributes)
        {
            // Descriptors are added in input order, so a duplicate in the input gives a duplicate
            // descriptor.
            var metaAttributes = new List<AttributeDescriptor>();
            foreach (CompileUnitAttribute attribute in compileUnitAttributes)
            {
                // Values without a case here, such as None or ElementComment, add nothing, so an
                // input holding only those gives an empty list.
                switch (attribute)
                {
                    // As soon as AnyAttribute is seen, everything gathered so far is dropped. For
                    // example, [Title, AnyAttribute, Data] gives only AnyOfAny.
                    case CompileUnitAttribute.AnyAttribute:
                        return new[] { AttributeDescriptor.AnyOfAny };
                    case CompileUnitAttribute.Title:
                        metaAttributes.Add(Title);
                        break;
                    case CompileUnitAttribute.Data:
                        metaAttributes.Add(Data);
                        break;
                    case CompileUnitAttribute.Comment:
                        metaAttributes.Add(Comment);
                        break;
                    case CompileUnitAttribute.Language:
                        metaAttributes.Add(Language);
                        break;
                    case CompileUnitAttribute.AdditionalData:
                        metaAttributes.Add(AdditionalData);
                        break; 
                }
            }

            return metaAttributes;
        }

        /// <summary>
        /// Converts a change of a <see cref="CompileUnit"/>'s attribute to a <see cref="CompileUnitAttribute"/>,
        /// which can be used to compare changes of different subscribers.
        /// </summary>
        /// <param name="attributeChange">The meta change information for the change of CompileUnit's attribute.</param>
        /// <returns>CompileUnitAttribute</returns>
        internal CompileUnitAttribute Convert(IAttributeChange attributeChange)
        {
            // The descriptor is built from the change so it can be compared with the property
            // descriptors through Equals.
            AttributeDescriptor attributeDescriptor = AttributeDescriptor.Create(attributeChange);
            // The checks run in order and the first match wins. Each comparison rebuilds its
            // descriptor through the lookup.
            if (attributeDescriptor.Equals(Data))
            {
                return CompileUnitAttribute.Data;
            }
            else if (attributeDescriptor.Equals(AdditionalData))
            {
                return CompileUnitAttribute.AdditionalData;
            }
            else if (attributeDescriptor.Equals(Comment))
            {
                return CompileUnitAttribute.Comment;
            }
            else if (attributeDescriptor.Equals(Language))
            {
                return CompileUnitAttribute.Language;
            }
            else if (attributeDescriptor.Equals(Title))
            {
                return CompileUnitAttribute.Title;
            }

            // Any other attribute maps to None. CompileUnitNotification still records that None in
            // the change's attribute list.
            return CompileUnitAttribute.None;
        }

        public CompileUnitAttribute ConvertCoreTextChange(RelationId coreTextBackwardRelationId)
        {
            // Only the backward relation from element comments to their parent code block counts.
            // Any other core-text relation gives None.
            if (coreTextBackwardRelationId == CompileUnitData.InRelations.ElementComments2ParentCodeBlock)
            {
                return CompileUnitAttribute.ElementComment;
            }

            return CompileUnitAttribute.None;
        }

        /// <summary>
        /// The names of the model attributes behind the changed <see cref="CompileUnitAttribute"/>s of a change,
        /// as the descriptors above name them; attributes kept in no single attribute (element comments, any
        /// attribute) give no name.
        /// </summary>
        internal static IEnumerable<string> GetAttributeNames(ICompileUnitNotificationDescription change)
        {
            // Names are yielded lazily, one for each recognised attribute. ElementComment,
            // AnyAttribute and None yield nothing. Title and Comment both yield the name
            // "Comment", so a caller cannot tell them apart by name alone.
            foreach (CompileUnitAttribute attribute in change.Attributes)
            {
                switch (attribute)
                {
                    case CompileUnitAttribute.Title:
                        yield return nameof(ICoreAttributes.Comment);
                        break;
                    case CompileUnitAttribute.Comment:
                        yield return nameof(ICompileUnitCommentData.Comment);
                        break;
                    case CompileUnitAttribute.Data:
                        yield return nameof(ICompileUnitData.Data);
                        break;
                    case CompileUnitAttribute.AdditionalData:
                        yield return nameof(ICompileUnitData.AdditionalData);
                        break;
                    case CompileUnitAttribute.Language:
                        yield return nameof(ICompileUnitData.ProgrammingLanguage);
                        break;
                }
            }
        }

        /// <summary>
        /// Combines the flags and every attribute into one value. For example, a created unit with
        /// attributes Title and Data gives Create | Title | Data. A description with no flags and
        /// no mapped attributes gives None, and IsTRef adds nothing.
        /// </summary>
        public static CompileUnitChangeTypes Convert(ICompileUnitNotificationDescription change)
        {
            CompileUnitChangeTypes changeType = CompileUnitChangeTypes.None;

            if (change.ObjectCreated)
            {
                changeType |= CompileUnitChangeTypes.Create;
            }
            // This check is not an else branch, so a description marked both created and deleted
            // gives both bits.
            if (change.ObjectDeleted)
            {
                changeType |= CompileUnitChangeTypes.Delete;
            }
            
            // Unlike the descriptor Convert, this switch does map ElementComment and AnyAttribute,
            // each to its own flag.
            foreach (CompileUnitAttribute attributeName in change.Attributes)
            {
                switch (attributeName)
                {
                    case CompileUnitAttribute.Title:
                        changeType |= CompileUnitChangeTypes.Title;
                        break;
                    case CompileUnitAttribute.Data:
                        changeType |= CompileUnitChangeTypes.Data;
                        break;
                    case CompileUnitAttribute.Comment:
                        changeType |= CompileUnitChangeTypes.Comment;
                        break;
                    case CompileUnitAttribute.Language:
                        changeType |= CompileUnitChangeTypes.Language;
                        break;
                    case CompileUnitAttribute.AdditionalData:
                        changeType |= CompileUnitChangeTypes.AdditionalData;
                        break;
                    case CompileUnitAttribute.ElementComment:
                        changeType |= CompileUnitChangeTypes.ElementComment;
                        break;
                    case CompileUnitAttribute.AnyAttribute:
                        changeType |= CompileUnitChangeTypes.AnyAttribute;
                        break;
                }
            }
            return changeType;
        }
    }
}
