/*
 * Cleans up texts in three steps. First it loads every text and groups them by parent handle. For
 * each parent that has two or more texts, it keeps the texts the parent really points to and
 * deletes the rest; the pointer can be a screen item's text properties, a text image range's entry
 * handle or a message's default or info text. The kept texts lose their own child texts through
 * DeleteInvalidTextChildren. If a parent cannot be resolved, all of its grouped texts are deleted.
 * After that, tags and text lists are scanned for back references from texts whose parent is
 * itself a text, and those texts are deleted. DeleteTextObject is the shared deletion routine used
 * by every step.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
    #region using

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.GraphX;
    using Siemens.Welrator.Hmi.Utah.Project;

    #endregion

    /// <summary>
    /// Repairs the invalid text object ids.
    /// </summary>
    /// <remarks>
    /// It repairs invalid duplicate texts of HmiSwitch, HmiButton, HmiSymbolicIOField, HmiNavigationButton, HmiTextField,
    /// text image range and HmiMessage objects.
    /// 
    /// Several texts may name the same parent; the texts the parent does not reference are deleted.
    /// </remarks>
    public partial class RepairInvalidTextDuplicates : IProjectRepairService
    {
        /// <summary>
        /// repairs hmi texts based on the parent property
        /// </summary>
        /// <param name="context">the context</param>
        /// <param name="wasConverted">Specifies if data was coverted (conversionInfo is available)</param>
        /// <param name="conversionInfo">The conversion info. This is only relevant if wasConverted is <c>true</c>.</param>
        /// <param name="openInfo">if set to <c>true</c> this is a repair during open project</param>
        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            // Keys are full runtime type names, compared at the type check below against
            // GetType().ToString(), so each key must include the real namespace.
            // HmiNavigationButton, for example, lives in ScreenNavigation, not GraphX. Values are
            // the property names whose values may hold the handle of a text owned by that item.
            IDictionary<string, string[]> objectContainerDictionary = new Dictionary<string, string[]>();

            objectContainerDictionary.Add("Siemens.Welrator.Hmi.Utah.GraphX.HmiSwitch", new string[4] { "TextOff", "TextOn", "CaptionText", "HelpText" });
            objectContainerDictionary.Add("Siemens.Welrator.Hmi.Utah.GraphX.HmiButton", new string[3] { "TextOff", "TextOn", "HelpText" });
            objectContainerDictionary.Add("Siemens.Welrator.Hmi.Utah.GraphX.HmiSymbolicIOField", new string[3] { "TextOff", "TextOn", "HelpText" });
            objectContainerDictionary.Add("Siemens.Welrator.Hmi.Utah.ScreenNavigation.HmiNavigationButton", new string[3] { "TextOff", "TextOn", "HelpText" });
            objectContainerDictionary.Add("Siemens.Welrator.Hmi.Utah.GraphX.HmiTextField", new string[1] { "Text" });

            // The service is fetched with an as-cast, so if the context offers no IManagerHost the
            // result is null and the whole repair, including the tag and text-list checks, is
            // skipped.
            IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            // This one selector is shared by the text load here and by both reference checks at
            // the end.
            MemberSelector textSelector = new MemberSelector(new ExcludeFilter(true, false, true), null);

            if (managerHost != null)
            {
                IHmiObjectManagerDataAccess textManager = managerHost[TypeResolver.TextObject] as IHmiObjectManagerDataAccess;
                IList texts = DAHelper.LoadObjects(textManager, textSelector);

                // The first dictionary remembers the first text seen per parent. The second holds
                // a list only for parents with at least two texts. Example: texts A, B and C all
                // have parent P. A goes into the first dictionary; B creates the list [B, A]; C is
                // appended, giving [B, A, C]. A parent with a single text never reaches the second
                // dictionary and is left untouched.
                IDictionary<HmiObjectHandle, IHmiText> firstParentTextDictionary = new Dictionary<HmiObjectHandle, IHmiText>();
                IDictionary<HmiObjectHandle, IList> duplicateParentTextDictionary = new Dictionary<HmiObjectHandle, IList>();

                foreach (IHmiText text in texts)
                {
                    if (firstParentTextDictionary.ContainsKey(text.Parent))
                    {
                        if (duplicateParentTextDictionary.ContainsKey(text.Parent))
                        {
                            duplicateParentTextDictionary[text.Parent].Add(text);
                        }
                        else
                        {
                            IList duplicateTextList = new ArrayList();
                            duplicateTextList.Add(text);
                            // The first text is added only when a second one appears, so the list
                            // ends up holding every text of that parent.
                            duplicateTextList.Add(firstParentTextDictionary[text.Parent]);
                            duplicateParentTextDictionary.Add(text.Parent, duplicateTextList);
                        }
                    }
                    else
                    {
                        firstParentTextDictionary.Add(text.Parent, text);
                    }
                }

                foreach (KeyValuePair<HmiObjectHandle, IList> parentDuplicateTexts in duplicateParentTextDictionary)
                {
                    // A null result means the parent no longer resolves; the final else branch
                    // then deletes every text in the group.
                    IHmiObject parentObject = parentDuplicateTexts.Key.GetHmiBaseObject(context);
                    if (parentObject != null)
                    {
                        // The parent is tried as a screen item, then as a text image range, then
                        // as a message. For any other parent type, its duplicate texts are left in
                        // place.
                        IHmiScreenItem parentScreenItem = parentObject.BaseHmiObject as IHmiScreenItem;
                        IList duplicateTextList = parentDuplicateTexts.Value;

                        int index = 0;

                        if (parentScreenItem != null)
                        {
                            IPropertyTable propertyTable = parentScreenItem as IPropertyTable;
                            string parentObjectType = parentScreenItem.GetType().ToString();

                            // Only the entry whose key equals the runtime type name is processed,
                            // and the break ends the scan after it. A screen item whose type is
                            // not in the dictionary keeps all of its duplicates.
                            foreach (KeyValuePair<string, string[]> objectContainerItem in objectContainerDictionary)
                            {
                                if (parentObjectType == objectContainerItem.Key)
                                {
                                    IHmiText text = null;

                                    index = 0;
                                    // First pass: a text whose Id equals the handle Id in any
                                    // listed property is referenced. It keeps its slot's text, its
                                    // own child texts are deleted, and the slot is set to null so
                                    // the second pass skips it.
                                    while (index < duplicateTextList.Count)
                                    {
                                        text = (IHmiText)duplicateTextList[index];

                                        foreach (string textPropertyName in objectContainerItem.Value)
                                        {
                                            // The pattern match skips properties whose value is
                                            // not an HmiObjectHandle, including null values.
                                            if (propertyTable[textPropertyName] is HmiObjectHandle propertiesValue)
                                            {
                                                if (propertiesValue.Id == text.Id)
                                                {
                                                    DeleteInvalidTextChildren(textManager, text);

                                                    duplicateTextList[index] = null;
                                                }
                                            }
                                        }

                                        index++;
                                    }

                                    // Second pass: each slot still non-null holds an unreferenced
                                    // text. It is deleted and removed from the screen item's
                                    // forward references.
                                    index = 0;
                                    while (index < duplicateTextList.Count)
                                    {
                                        text = duplicateTextList[index] as IHmiText;
                                        if (text != null)
                                        {
                                            DeleteTextObject(text, parentScreenItem);
                                        }

                                        index++;
                                    }

                                    break;
                                }
                            }
                        }
                        else
                        {
                            IHmiTextImageRange parentImageVector = parentObject.BaseHmiObject as IHmiTextImageRange;

                            if (parentImageVector != null)
                            {
                                // With an empty entry handle no text counts as referenced, so
                                // nothing in this group is touched.
                                if (parentImageVector.EntryHandle != HmiObjectHandle.Empty)
                                {
                                    index = 0;
                                    while (index < duplicateTextList.Count)
                                    {
                                        IHmiText text = duplicateTextList[index] as IHmiText;
                                        // Unlike the screen item case, which compares Ids, this
                                        // match compares the whole handle.
                                        if (text != null && parentImageVector.EntryHandle == text.Handle)
                                        {
                                            DeleteInvalidTextChildren(textManager, text);

                                            duplicateTextList[index] = null;
                                        }

                                        index++;
                                    }

                                    index = 0;
                                    while (index < duplicateTextList.Count)
                                    {
                                        if (duplicateTextList[index] != null)
                                        {
                                            // The as-cast yields null if the range is not an
                                            // IHmiObject; DeleteTextObject then skips the
                                            // forward-reference removal.
                                            DeleteTextObject((IHmiText)duplicateTextList[index], parentImageVector as IHmiObject);
                                        }

                                        index++;
                                    }
                                }
                            }
                            else
                            {
                                // A message keeps up to two texts, the ones its DefaultText and
                                // InfoText handles name; every other text in the group is deleted.
                                var tempHmiMessage = parentObject.BaseHmiObject as IHmiMessage;

                                if (tempHmiMessage != null)
                                {
                                    index = 0;
                                    while (index < duplicateTextList.Count)
                                    {
                                        IHmiText text = duplicateTextList[index] as IHmiText;
                                        if (text != null)
                                        {
                                            if (tempHmiMessage.DefaultText != HmiObjectHandle.Empty && tempHmiMessage.DefaultText == text.Handle)
                                            {
                                                DeleteInvalidTextChildren(textManager, text);

                                                duplicateTextList[index] = null;
                                            }

                                            // The null check stops a text that was already kept as
                                            // DefaultText from being processed again when InfoText
                                            // names the same handle.
                                            if (duplicateTextList[index] != null && tempHmiMessage.InfoText != HmiObjectHandle.Empty && tempHmiMessage.InfoText == text.Handle)
                                            {
                                                DeleteInvalidTextChildren(textManager, text);

                                                duplicateTextList[index] = null;
                                            }
                                        }

                                        index++;
                                    }

                                    index = 0;
                                    while (index < duplicateTextList.Count)
                                    {
                                        if (duplicateTextList[index] != null)
                                        {
                                            DeleteTextObject((IHmiText)duplicateTextList[index], tempHmiMessage);
                                        }

                                        index++;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The parent is gone, so no text in the group can be referenced. All of
                        // them are deleted, and there is no parent whose forward references need
                        // updating.
                        IList duplicateTextList = parentDuplicateTexts.Value;
                        IHmiText text = null;

                        for (int j = 0; j < duplicateTextList.Count; j++)
                        {
                            text = (IHmiText)duplicateTextList[j];
                            if (text != null)
                            {
                                DeleteTextObject(text, null);
                            }
                        }
                    }
                }

                // These checks run after the duplicate cleanup and scan the whole project, not
                // only the groups handled above.
                CheckTagReferencesToHmiTexts(context, managerHost, textSelector);

                CheckTextListReferencesToHmiTexts(context, managerHost, textSelector);
            }
        }

        /// <summary>
        /// As CheckTextListReferencesToHmiTexts, for the tags: a text that references a tag while
        /// its own parent is another text is deleted.
        /// </summary>
        private static void CheckTagReferencesToHmiTexts(IContext context, IManagerHost managerHost, MemberSelector selector)
        {
            // Each tag's back references are walked. A reference from a text object whose own
            // parent is a text object is collected. Deletion happens only after the full scan, so
            // no BackReferences collection is being enumerated while texts are deleted.
            var tagManager = managerHost[TypeResolver.Tag] as IHmiObjectManagerDataAccess;
            var allTags = DAHelper.LoadObjects(tagManager, selector);

            IList invalidTexts = new List<IHmiText>();

            foreach (var o in allTags)
            {
                foreach (HmiObjectReferences.Reference reference in ((IHmiObject)o).BaseHmiObject.BackReferences)
                {
                    // Comparing the handle's type first avoids resolving references that come from
                    // non-text objects.
                    if (reference != null && TypeResolver.TextObject == reference.Handle.HmiType)
                    {
                        IHmiText referencingText = reference.Handle.GetHmiBaseObject(context) as IHmiText;

                        if (referencingText != null && TypeResolver.TextObject == referencingText.Parent.HmiType)
                        {
                            invalidTexts.Add(referencingText);
                        }
                    }
                }
            }

            foreach (IHmiText text in invalidTexts)
            {
                DeleteTextObject(text, null);
            }
        }

        /// <summary>
        /// Same logic as the tag check, applied to text lists. Despite its name, invalidTextLists
        /// holds the offending texts, not text lists.
        /// </summary>
        private static void CheckTextListReferencesToHmiTexts(IContext context, IManagerHost managerHost, MemberSelector selector)
        {
            var textListManager = managerHost[TypeResolver.TextList] as IHmiObjectManagerDataAccess;
            var allLists = DAHelper.LoadObjects(textListManager, selector);

            // find invalid texts (texts referencing text lists whose parent is a text)
            IList invalidTextLists = new List<IHmiText>();

            // The null check on each reference and the as-cast on the resolved object skip entries
            // that are missing or are not texts.
            foreach (var o in allLists)
            {
                foreach (HmiObjectReferences.Reference reference in ((IHmiObject)o).BaseHmiObject.BackReferences)
                {
                    if (reference != null && TypeResolver.TextObject == reference.Handle.HmiType)
                    {
                        IHmiText referencingText = reference.Handle.GetHmiBaseObject(context) as IHmiText;

                        if (referencingText != null && TypeResolver.TextObject == referencingText.Parent.HmiType)
                        {
                            invalidTextLists.Add(referencingText);
                        }
                    }
                }
            }
            
            // delete the corresponding invalid texts
            foreach (IHmiText text in invalidTextLists)
            {
                DeleteTextObject(text, null);
            }
        }

        /// <summary>
        /// Deletes one text. An unformatted text is deleted, removed from the parent's forward
        /// references, then destroyed. A formatted text is deleted and destroyed before the forward
        /// reference is removed. If any other exception occurs, the IsFormattedText flag in the
        /// persist object is set to false and the unformatted sequence runs again. An exception
        /// from that retry propagates out of the caller. Passing a null parent skips the
        /// forward-reference step.
        /// </summary>
        private static void DeleteTextObject(IHmiText hmiTextToDelete, IHmiObject parentHmiObject)
        {
            // if the text object can not be deleted, it is marked as not formatted and deleted again.
            try
            {
                // A text that is not formatted is deleted directly, without the formatted path below.
                if (!((IBaseText) hmiTextToDelete).IsFormattedText)
                {
                    // Delete must come before Destroy in both paths. The handle is read again
                    // after Destroy, so the forward-reference removal still uses the same handle.
                    hmiTextToDelete.Delete();
                    if (parentHmiObject != null)
                    {
                        parentHmiObject.ForwardReferences.Remove(hmiTextToDelete.Handle);
                    }
                    hmiTextToDelete.Destroy();
                    return;
                }
                // The persist object is read before Delete and Destroy run.
                var ipo = hmiTextToDelete.BaseHmiObject.PersistObject;
                hmiTextToDelete.Delete();
                hmiTextToDelete.Destroy();
                if (parentHmiObject != null)
                {
                    parentHmiObject.ForwardReferences.Remove(hmiTextToDelete.Handle);
                }
            }
            catch (OutOfMemoryException)
            {
                // in this case we really shouldn't try to handler the exception...
                throw;
            }
            catch (StackOverflowException)
            {
                // OutOfMemoryException and StackOverflowException are rethrown unchanged, so only
                // other exceptions reach the retry.
                throw;
            }
            catch (Exception)
            {
                ((IDictionary)hmiTextToDelete.BaseHmiObject.PersistObject)["IsFormattedText"] = false;
                // The retry uses the unformatted order, with the forward-reference removal between
                // Delete and Destroy.
                hmiTextToDelete.Delete();
                if (parentHmiObject != null)
                {
                    parentHmiObject.ForwardReferences.Remove(hmiTextToDelete.Handle);
                }
                hmiTextToDelete.Destroy();
            }
        }

        /// <summary>
        /// Loads the texts whose parent is the given object and deletes each one, removing it from
        /// that object's forward references. Only direct children are visited; DeleteTextObject
        /// does not descend further, so texts nested below those children are not loaded here.
        /// </summary>
        private static void DeleteInvalidTextChildren(IHmiObjectManagerDataAccess textManager, IHmiObject parentHmiObject)
        {
            // The ParentFilter limits the load to texts whose parent handle equals the kept text's
            // handle; the ExcludeFilter is built the same way as the main text selector.
            MemberSelector selector = new MemberSelector(new ExcludeFilter(true, false, true), new ParentFilter(parentHmiObject.Handle), null);

            IList invalidChildTextObjects = DAHelper.LoadObjects(textManager, selector);

            // If the kept text has no child texts, the loaded list is empty and nothing is
            // deleted.
            foreach (IHmiText invalidText in invalidChildTextObjects)
            {
                DeleteTextObject(invalidText, parentHmiObject);
            }
        }

        /// <summary>
        /// Chains the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public void Chain(IContext context, IList actTypes)
        {
        }
    }
}
