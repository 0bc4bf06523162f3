/*
 * Extension helpers for the culture manager and for block comment texts. Culture lookups resolve
 * the ICultureManager service from the context's environment root object, and the VELVOTROInfo
 * overloads reach the same context through the controller target. Comment creation first finds or
 * creates a text category under the environment root, matched by its MultiLine subtype. It then
 * builds an ICoreText under the parent, seeding protection attributes when the scope is offline.
 * Separate helpers set the IsConstant and IsInternal access flags on an existing comment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Provides some utilities for comments.
    /// </summary>
    public static class CommentUtilities
    {
        /// <summary>
        /// Returns current context culture manager.
        /// </summary>
        /// <param name="context"> the context, must not be null</param>
        /// <returns>IcultureManager</returns>
        public static ICultureManager GetCultureManager(this ICoreContext context)
        {
            // A null context is rejected here, so the VELVOTROInfo overloads fail with
            // ArgumentNullException when the plc or its controller target is missing.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The culture manager is looked up as a service of the environment root object, not of
            // the context itself.
            ICultureManager result = context.EnvironmentRootObject.GetService<ICultureManager>();
            if (result == null)
            {
                // A missing service throws instead of returning null, so every caller of this
                // method can use the result without a null check.
                throw new InvalidOperationException("Cannot retrieve ICultureManager-instance");
            }

            return result;
        }

        /// <summary>
        /// Gets the used cultures.
        /// </summary>
        /// <param name="context">the context, must not be null</param>
        /// <returns>returns the used cultures of the context's culture manager</returns>
        public static IList<CultureInfo> GetUsedCultures(this ICoreContext context)
        {
            // Goes through the null-checked GetCultureManager, so a null context throws
            // ArgumentNullException rather than a NullReferenceException.
            return context.GetCultureManager().GetUsedCultures();
        }

        /// <summary>
        /// Returns the culture the manager marks for editing, which can differ from the project
        /// default returned by CurrentProjectLanguage.
        /// </summary>
        public static CultureInfo GetEditingCulture(this ICoreContext context)
        {
            return context.GetCultureManager().EditingCulture;
        }

        public static ICultureManager GetCultureManager(this VELVOTROInfo plc)
        {
            // The null-conditional chain turns a null plc or controller target into a null
            // context, which the context overload then rejects.
            return GetCultureManager(plc?.ControllerTarget?.Context);
        }

        public static IList<CultureInfo> GetUsedCultures(this VELVOTROInfo plc)
        {
            return GetUsedCultures(plc?.ControllerTarget?.Context);
        }

        public static CultureInfo GetEditingCulture(this VELVOTROInfo plc)
        {
            return GetEditingCulture(plc?.ControllerTarget?.Context);
        }

        //This is to activate culture to text
        public static void ActivateCulture(this ICultureManager cultureManager, CultureInfo cultInfo)
        {
            // Adding only when the culture is not yet used means repeated calls with the same
            // culture register it once.
            if (!cultureManager.IsUsedCulture(cultInfo))
            {
                cultureManager.AddUsedCulture(cultInfo);
            }
        }

        /// <summary>
        /// Adds new culture to ProjectLanguages
        /// </summary>
        /// <param name="context">the context, must not be null</param>
        /// <param name="culture">the culture to add</param>
        /// <returns>the given culture</returns>
        public static CultureInfo AddCulture(ICoreContext context, CultureInfo culture)
        {
            // This call throws rather than returning null, so the manager is always present past
            // this point.
            ICultureManager icm = GetCultureManager(context);

            if (icm == null)
            {
                throw new InvalidOperationException("Couldn't get instance of culter manager");
            }

            //check condition
            if (PlatformUtilities.GetAvailableCultures().Contains(culture))
            {
                // A culture is registered only when the platform lists it as available; otherwise
                // nothing changes, but the same culture is still returned to the caller.
                if (!icm.IsUsedCulture(culture))
                {
                    icm.AddUsedCulture(culture);
                }
            }

            return culture;
        }

        /// <summary>
        /// Creates a categorized CoreText
        /// </summary>
        public static ICoreText CreateCategorizedCoreText(this ICoreObject parent, bool multiLine, RelationId childRelationId = default, string? categoryFullTypeName = null)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // The category is resolved from the parent's context, so it lives under the
            // environment root and is shared by all texts there rather than kept per parent.
            ICoreObject category = GetOrCreateCategory(parent.Context, multiLine, categoryFullTypeName);

            return CreateCategorizedCoreText(parent, category, childRelationId);
        }

        /// <summary>
        /// Creates a categorized CoreText
        /// </summary>
        public static ICoreText CreateCategorizedCoreText(ICoreObject parent, ICoreObject category, RelationId childRelationId = default)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (category == null)
            {
                throw new ArgumentNullException(nameof(category));
            }

            CreateParams createParams = new CreateParams();
            // Initial values are only supplied when the parent is in an offline scope; otherwise
            // the text is created with just the transient flag and the relation id.
            if (((IIecplWorkingContextScopeFacade)IecplUtilitiesFacade.Instance).IsScopeOffline(parent))
            {
                PEDictionary<string, object> initializerText = new PEDictionary<string, object> { { "Category", category } };
                // The initializer maps an interface type to its attribute values; the ICoreText
                // entry ties the new text to the category.
                createParams.Initializer = new PEDictionary<object, object> { { typeof(ICoreText), initializerText } };
                // Only parents with at least write protection get a protection flag copied onto
                // their comment.
                if (parent.GetCoreAttributes().Protection >= ProtectionMode.WriteProtection)
                {
                    string? textAttributeName = null;

                    // Of data blocks, only tag data blocks get IsConstant; any other data block
                    // leaves the attribute name null, so no flag is added.
                    if (parent.IsTypeOf(DataBlockData.FullName))
                    {
                        // only tagdata blocks are protected with IsConstant, but not data blocks
                        if (parent.GetAttributeSet<IGeneralDataBlockSourceData>().Type == DatablockType.TagDataBlock)
                        {
                            textAttributeName = "IsConstant";
                        }
                    }
                    else if (parent.IsTypeOf(CompileUnitData.FullName))
                    {
                        // A compile unit marks its comment as internal instead of constant.
                        textAttributeName = "IsInternal";
                    }
                    else
                    {
                        textAttributeName = "IsConstant";
                    }

                    if (textAttributeName != null)
                    {
                        var attributesParams = new PEDictionary<string, object> { { textAttributeName, true } };
                        // The attribute values go into the same initializer as the category, under
                        // the ICoreAttributes key.
                        createParams.Initializer.Add(typeof(ICoreAttributes), attributesParams);
                    }
                }
            }

            // The text follows the parent's transient state.
            createParams.Transient = parent.IsTransient;
            // Passing no relation id, or the default value, attaches the text as the block
            // comment.
            createParams.ChildRelationId = childRelationId != default(RelationId) ? childRelationId : GeneralBlockSourceData.BlockComment;

            return CoreText.CreateInstance(parent.Context, parent, createParams);
        }

        /// <summary>
        /// Returns an existing comment category or creates a new one
        /// </summary>
        public static ICoreObject GetOrCreateCategory(ICoreObject parent, bool multiLine = false, string? categoryFullTypeName = null)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            ICoreContext context = parent.Context;
            IObjectTypeInfo typeInfo = context.Meta.GetObjectType(categoryFullTypeName ?? BlockCommentCategoryData.FullName);
            // A multi-line request looks for subtype "MultiLine"; a single-line request looks for
            // an empty subtype.
            string subtype = multiLine ? "MultiLine" : string.Empty;

            // DisableAutoCreate is passed so the lookup only yields categories that already exist;
            // creation is left to CreateCategory. The using block disposes the collection.
            using (ICoreObjectCollection categories = parent.GetLinkedObjects(CoreDataContainer.Categories, typeInfo, GetLinkedObjectsFlags.DisableAutoCreate))
            {
                foreach (ICoreObject category in categories)
                {
                    // The match ignores case, so a category with subtype "multiline" also
                    // satisfies a multi-line request.
                    if (category.GetCoreSubtype().Equals(subtype, StringComparison.OrdinalIgnoreCase))
                    {
                        // The first matching category wins; any later duplicates are never
                        // returned.
                        return category;
                    }
                }
            }

            return CreateCategory(context, parent, typeInfo, subtype);
        }

        /// <summary>
        /// Returns an existing comment category or creates a new one
        /// </summary>
        public static ICoreObject GetOrCreateCategory(this ICoreContext context, bool multiLine = false, string? categoryFullTypeName = null)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            return GetOrCreateCategory(context.EnvironmentRootObject, multiLine, categoryFullTypeName);
        }

        private static ICoreObject CreateCategory(ICoreContext context, ICoreObject parent, IObjectTypeInfo typeInfo, string subType)
        {
            // The category is named after its type, and a subtype is stored only when it is
            // non-empty, which is what the lookup above matches for single-line categories.
            var attributesParams = new PEDictionary<string, object> { { "Name", typeInfo.Name } };
            if (!string.IsNullOrEmpty(subType))
            {
                attributesParams.Add(nameof(ICoreAttributes.Subtype), subType);
            }

            // IsMultiLine is true exactly when a subtype was given; called from
            // GetOrCreateCategory, that is exactly when multiLine was requested.
            var categoryParams = new PEDictionary<string, object> { { nameof(ICoreTextCategory.IsMultiLine), !string.IsNullOrEmpty(subType) } };

            var createParams = new CreateParams
            {
                Initializer = new PEDictionary<Type, object>
                {
                    { typeof(ICoreAttributes), attributesParams },
                    { typeof(ICoreTextCategory), categoryParams }
                }
            };

            return context.CreateInstance(typeInfo, parent, createParams);
        }

        public static void SetCommentAccessFlags(ICoreAttributes? coreAttributes, bool isConstant, bool isInternal = false)
        {
            // A null argument makes this a no-op rather than an error.
            if (coreAttributes == null)
            {
                return;
            }

            // The comment attribute is read, changed and assigned back so the new flags are stored
            // in coreAttributes.
            CoreTextAttribute attribute = coreAttributes.Comment;
            attribute.IsInternal = isInternal;
            attribute.IsConstant = isConstant;
            coreAttributes.Comment = attribute;
        }

        public static void SetCommentAccessFlags(ICoreText? iCoreText, bool isConstant, bool isInternal = false)
        {
            if (iCoreText == null)
            {
                return;
            }

            // Unlike the other overload, this sets the flags on the attributes of the text object
            // itself, not on a comment attribute of its owner.
            ICoreAttributes atts = ((ICoreObject)iCoreText).GetCoreAttributes();
            atts.IsInternal = isInternal;
            atts.IsConstant = isConstant;
        }


        public static bool IsProjectLanguage(ICoreContext context, int lcid)
        {
            // The lcid is turned into a culture first, so an identifier unknown to .NET throws
            // from GetCultureInfo before the manager is asked.
            return context.GetCultureManager().IsUsedCulture(CultureInfo.GetCultureInfo(lcid));
        }

        /// <summary>
        /// Gets the project default language which is available at the project information page
        /// </summary>
        /// <param name="context">the context, must not be null</param>
        /// <returns>Current project culture</returns>
        public static CultureInfo CurrentProjectLanguage(ICoreContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Read straight from the context rather than from the culture manager.
            return context.DefaultLanguage;
        }
    }
}
