/*
 * Works out which attributes of an instruction ident changed between its old and new state, and
 * updates an instruction's library proxy link and external link index in place.
 * DetermineIdentChanges starts from the attributes the base synchronizer already flags. It then
 * casts both idents' data to TempInstructionData and adds instruction-specific dirty flags,
 * delegating the list-shaped data to three private comparers. Each comparer returns "different" at
 * the first mismatch it meets. The class holds no state and is used through its static Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// Outside code uses Instance; the protected constructor leaves further instances to this type
    /// and its subclasses.
    /// </summary>
    internal class InstructionBlSynchronizer_V15 : IdentBlSynchronizer_V15
    {
        public static readonly InstructionBlSynchronizer_V15 Instance = new InstructionBlSynchronizer_V15();

        protected InstructionBlSynchronizer_V15()
        {
        }

        /// <summary>
        /// The ident must implement both IInstructionPrivate and IInstructionInternal, or the casts
        /// throw InvalidCastException. The proxy is compared by reference, and each update runs
        /// only when its value differs, so passing the current proxy and index changes nothing.
        /// </summary>
        public override void UpdateExternalLinkInIdent(IIdent ident, Siemens.Automation.ObjectFrame.ICoreObject newLinkedObject, FixedIndex newIndex)
        {
            IInstructionPrivate castedIdent = (IInstructionPrivate)ident;
            if (((IInstructionInternal)castedIdent).GetLinkedLibraryProxy() != newLinkedObject)
            {
                castedIdent.SetLinkToProxy(newLinkedObject, true);
            }

            // Only Index is compared, so a newIndex whose Index equals the stored one leaves the
            // stored FixedIndex untouched even if its other fields differ.
            if (castedIdent.StorageIdentifier.ExternalLinkId.Index != newIndex.Index)
            {
                castedIdent.StorageIdentifier.ExternalLinkId = newIndex;
            }
        }

        /// <summary>
        /// Both idents must implement IIdentPrivate and IInstructionInternal and carry
        /// TempInstructionData, or a cast throws. Several independent checks can set the same flag.
        /// For example, a changed VersionId and a changed template parameter both set
        /// LibParameterModified, which simply stays set.
        /// </summary>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            IdentAttributes changedAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            TempInstructionData newData = (TempInstructionData)((IIdentPrivate)newIdent).IdentData;
            TempInstructionData oldData = (TempInstructionData)((IIdentPrivate)oldIdent).IdentData;

            // These scalar fields of the library data all map to LibParameterModified. PLCArray is
            // compared with Equals, the rest with their != operators, which compare strings by
            // value.
            if (oldData.VersionId != newData.VersionId ||
                oldData.LibraryObjectId != newData.LibraryObjectId ||
                oldData.InstanceType != newData.InstanceType ||
                oldData.InstanceDefaultName != newData.InstanceDefaultName ||
                !oldData.PLCArray.Equals(newData.PLCArray) ||
                oldData.InstanceLocal != newData.InstanceLocal ||
                oldData.InstanceGlobal != newData.InstanceGlobal ||
                oldData.IsBuiltIn != newData.IsBuiltIn
                )
            {
                changedAttributes.SetDirty(InstructionAttributes.LibParameterModified);
            }

            // A change in SymbolInformation alone is reported as InstructionNameModified rather
            // than as a library parameter change.
            if (oldData.SymbolInformation != newData.SymbolInformation)
            {
                changedAttributes.SetDirty(InstructionAttributes.InstructionNameModified);
            }

            if (TemplateParameterAreDifferent(oldData.TemplateParameter, newData.TemplateParameter))
            {
                changedAttributes.SetDirty(InstructionAttributes.LibParameterModified);
            }
            if (LibraryParameterAreDifferent(oldData.LibraryParameterInfo, newData.LibraryParameterInfo))
            {
                changedAttributes.SetDirty(InstructionAttributes.LibParameterModified);
            }

            if (InstructionUsagesAreDifferent(oldData.InstructionUsage, newData.InstructionUsage))
            {
                changedAttributes.SetDirty(InstructionAttributes.InstructionUsageModified);
            }

            // A different linked library proxy, compared by reference, is reported with the
            // general IdentVersionModified attribute instead of an instruction-specific one.
            if (((IInstructionInternal)oldIdent).GetLinkedLibraryProxy() != ((IInstructionInternal)newIdent).GetLinkedLibraryProxy())
            {
                changedAttributes.SetDirty(GeneralIdentAttributes.IdentVersionModified);
            }

            return changedAttributes;
        }

        /// <summary>
        /// The check ignores order: equal counts plus every old key found in the new dictionary
        /// with an equal value means no difference. With equal counts and all old keys present, the
        /// new dictionary cannot hold a key the old one lacks. For example, old {A:1, B:2} against
        /// new {B:2, A:1} gives false, while new {A:1, C:2} fails the lookup of B and gives true.
        /// Values use default equality, which is reference equality unless InstructionUsageValue
        /// overrides Equals or implements IEquatable.
        /// </summary>
        private bool InstructionUsagesAreDifferent(IDictionary<InstructionUsageKey, InstructionUsageValue> oldUsages, IDictionary<InstructionUsageKey, InstructionUsageValue> newUsages)
        {
            if(oldUsages.Count == newUsages.Count)
            {
                IEqualityComparer<InstructionUsageValue> totalComparer = EqualityComparer<InstructionUsageValue>.Default;
                foreach(var pair in oldUsages)
                {
                    if(!newUsages.TryGetValue(pair.Key, out InstructionUsageValue otherUsageStatus))
                    {
                        return true;
                    }
                    if(!totalComparer.Equals(pair.Value, otherUsageStatus))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parameters are paired by position, so the same parameters in another order count as
        /// different. For each pair the scalar fields are checked first, then the bool, int and
        /// string payload lists. Each payload list is checked by count and then element by element
        /// on Name and Value. Two empty arrays compare as equal.
        /// </summary>
        private bool LibraryParameterAreDifferent(ArrayOfLibParameter oldParameter, ArrayOfLibParameter newParameter)
        {
            if (oldParameter.Count == newParameter.Count)
            {
                int count = oldParameter.Count;
                for (int i = 0; i < count; i++)
                {
                    if (oldParameter[i].Cardinality != newParameter[i].Cardinality ||
                        oldParameter[i].Flags != newParameter[i].Flags ||
                        oldParameter[i].Name != newParameter[i].Name ||
                        oldParameter[i].Section != newParameter[i].Section ||
                        oldParameter[i].TemplateReference != newParameter[i].TemplateReference ||
                        oldParameter[i].Type != newParameter[i].Type ||
                        oldParameter[i].TypeName != newParameter[i].TypeName ||
                        oldParameter[i].UICommentId != newParameter[i].UICommentId ||
                        oldParameter[i].UsedRID != newParameter[i].UsedRID)
                    {
                        return true;
                    }

                    // A different payload count returns true without comparing any elements. For
                    // example, a pair with 2 and 3 int payloads stops at the int count check.
                    if (oldParameter[i].UsedPayLoadBool.Count == newParameter[i].UsedPayLoadBool.Count)
                    {
                        int boollength = oldParameter[i].UsedPayLoadBool.Count;
                        for (int boolPayLoad = 0; boolPayLoad < boollength; boolPayLoad++)
                        {
                            if (oldParameter[i].UsedPayLoadBool[boolPayLoad].Name != newParameter[i].UsedPayLoadBool[boolPayLoad].Name ||
                                oldParameter[i].UsedPayLoadBool[boolPayLoad].Value != newParameter[i].UsedPayLoadBool[boolPayLoad].Value)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }

                    if (oldParameter[i].UsedPayLoadInt.Count == newParameter[i].UsedPayLoadInt.Count)
                    {
                        int intLength = oldParameter[i].UsedPayLoadInt.Count;
                        for (int intPayLoad = 0; intPayLoad < intLength; intPayLoad++)
                        {
                            if (oldParameter[i].UsedPayLoadInt[intPayLoad].Name != newParameter[i].UsedPayLoadInt[intPayLoad].Name ||
                                oldParameter[i].UsedPayLoadInt[intPayLoad].Value != newParameter[i].UsedPayLoadInt[intPayLoad].Value)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }

                    if (oldParameter[i].UsedPayLoadString.Count == newParameter[i].UsedPayLoadString.Count)
                    {
                        int stringLength = oldParameter[i].UsedPayLoadString.Count;
                        for (int stringPayLoad = 0; stringPayLoad < stringLength; stringPayLoad++)
                        {
                            if (oldParameter[i].UsedPayLoadString[stringPayLoad].Name != newParameter[i].UsedPayLoadString[stringPayLoad].Name ||
                                oldParameter[i].UsedPayLoadString[stringPayLoad].Value != newParameter[i].UsedPayLoadString[stringPayLoad].Value)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same position-paired scheme as the library parameters. A count mismatch or any
        /// differing Max, Min, Name, Pos, Type or Visible within a pair means different.
        /// </summary>
        private bool TemplateParameterAreDifferent(ArrayOfTemplateParameter oldParameter, ArrayOfTemplateParameter newParameter)
        {
            if (oldParameter.Count == newParameter.Count)
            {
                int count = oldParameter.Count;
                for (int i = 0; i < count; i++)
                {
                    if (oldParameter[i].Max != newParameter[i].Max ||
                        oldParameter[i].Min != newParameter[i].Min ||
                        oldParameter[i].Name != newParameter[i].Name ||
                        oldParameter[i].Pos != newParameter[i].Pos ||
                        oldParameter[i].Type != newParameter[i].Type ||
                        oldParameter[i].Visible != newParameter[i].Visible)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }
    }
}
