/*
 * Records which properties of an identifier have changed. It keeps one flag set for each attribute
 * category, plus a single dirty flag for the whole object. Each public SetDirty overload ORs its
 * argument into the matching field and sets the dirty flag. When an owner callback was given at
 * construction, it also hands that callback a fresh instance holding only the flags just passed.
 * HasFlag and HasAnyFlag query one category, the parameterless HasAnyFlag reports the overall
 * flag, and Reset clears everything. DoActionWithDirtyAttributes walks the non-None categories in
 * a fixed order and feeds both ToString and GetDirtyAttributes.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    /// <summary>
    /// Flags only accumulate here: no member clears a single bit or a single category, so the only
    /// way back to a clean state is Reset, which clears every category at once.
    /// </summary>
    internal sealed class IdentAttributes
    {
        /// <summary>
        /// Receiver of change notifications, or null when changes are only recorded locally. It is
        /// readonly and set only by the constructors, and the copy constructor shares the same
        /// delegate, so an original and its copy report to the same receiver.
        /// </summary>
        private readonly Action<IdentAttributes> m_OnSetDirty;

        /// <summary>
        /// One field per attribute enum. Each holds the union of all flags passed to the matching
        /// SetDirty overload since construction or the last Reset. A new category needs a field
        /// here plus matching lines in the copy constructor, Reset, DoActionWithDirtyAttributes and
        /// its own SetDirty, HasFlag and HasAnyFlag overloads.
        /// </summary>
        private BaseIdentAttributes m_DirtyBaseIdentAttributes;
        private OperandAttributes m_DirtyOperandAttributes;
        private ConstantAttributes m_DirtyConstantAttributes;
        private LocalConstantAttributes m_DirtyLocalConstantAttributes;
        private NamedValueTypeIdentAttributes m_DirtyNamedValueTypeIdentAttributes;
        private NamedValueIdentAttributes m_DirtyNamedValueIdentAttributes;
        private AlarmAttributes m_DirtyAlarmAttributes;
        private AddressAttributes m_DirtyAddressAttributes;
        private StorageAttributes m_DirtyStorageAttributes;
        /// <summary>
        /// Besides its own overload, this field also receives the translated flags from the
        /// SimaticStorageAttributes overload; no field stores SimaticStorageAttributes values.
        /// </summary>
        private WelratorStorageAttributes m_DirtyWelratorStorageAttributes;
        private InterfaceAttributes m_DirtyInterfaceAttributes;
        private MultiInstAttributes m_DirtyMultiInstAttributes;
        private BlockAttributes m_DirtyBlockAttributes;
        private SimpleAttributes m_DirtySimpleAttributes;
        private StructuredTagAttributes m_DirtyStructuredTagAttributes;
        private LabelAttributes m_DirtyLabelAttributes;
        private TypeOperandAttributes m_DirtyTypeOperandAttributes;
        private CodeBlockOperandAttributes m_DirtyCodeBlockOperandAttributes;
        private FbBlockAttributes m_DirtyFbBlockAttributes;
        private LibraryObjectAttributes m_DirtyLibraryObjectAttributes;
        private GeneralIdentAttributes m_DirtyGeneralIdentAttributes;
        private DbBlockAttributes m_DirtyDbBlockAttributes;
        private DataTypeBlockAttributes m_DirtyDataTypeBlockAttributes;
        /// <summary>
        /// Backs every IndirectDbAttributes overload of SetDirty, HasFlag and HasAnyFlag.
        /// </summary>
        private IndirectDbAttributes m_DirtyDataIndirectDbAttributes;
        private ExpressionAttributes m_DirtyExpressionAttributes;
        private InstructionAttributes m_DirtyInstructionAttributes;
        private BlockInterfaceInfoAttributes m_DirtyBlockInterfaceInfoAttributes;
        private DirectTypeAttributes m_DirtyDirectTypeAttributes;
        private ReferenceOperandAttributes m_DirtyReferenceOperandAttributes;

        /// <summary>
        /// Overall dirty flag, set by the private SetDirty whenever a non-None value has been
        /// merged and cleared only by Reset. The parameterless HasAnyFlag returns it directly
        /// instead of scanning every category, and ToString passes it to the string builder.
        /// </summary>
        private bool m_IsDirty;

        /// <summary>
        /// The callback is optional. Instances built inside the SetDirty overloads use this
        /// constructor without one, so they only collect flags and never notify anyone.
        /// </summary>
        internal IdentAttributes(Action<IdentAttributes> onSetDirty = null)
        {
            m_OnSetDirty = onSetDirty;

            // Reset puts every category at None and clears the dirty flag, so a new instance
            // starts clean; it does not touch the callback stored just before.
            Reset();
        }

        /// <summary>
        /// Copies each category value and the dirty flag. Enum fields are value types, so later
        /// SetDirty calls on either instance leave the other's flags unchanged. A null argument
        /// throws NullReferenceException on the first read.
        /// </summary>
        internal IdentAttributes(IdentAttributes attributesToCopy)
        {
            m_DirtyBaseIdentAttributes = attributesToCopy.m_DirtyBaseIdentAttributes;
            m_DirtyOperandAttributes = attributesToCopy.m_DirtyOperandAttributes;
            m_DirtyConstantAttributes = attributesToCopy.m_DirtyConstantAttributes;
            m_DirtyLocalConstantAttributes = attributesToCopy.m_DirtyLocalConstantAttributes;
            m_DirtyNamedValueTypeIdentAttributes = attributesToCopy.m_DirtyNamedValueTypeIdentAttributes;
            m_DirtyNamedValueIdentAttributes = attributesToCopy.m_DirtyNamedValueIdentAttributes;
            m_DirtyAlarmAttributes = attributesToCopy.m_DirtyAlarmAttributes;
            m_DirtyStorageAttributes = attributesToCopy.m_DirtyStorageAttributes;
            m_DirtyWelratorStorageAttributes = attributesToCopy.m_DirtyWelratorStorageAttributes;
            m_DirtyInterfaceAttributes = attributesToCopy.m_DirtyInterfaceAttributes;
            m_DirtyMultiInstAttributes = attributesToCopy.m_DirtyMultiInstAttributes;
            m_DirtyAddressAttributes = attributesToCopy.m_DirtyAddressAttributes;
            m_DirtyBlockAttributes = attributesToCopy.m_DirtyBlockAttributes;
            m_DirtySimpleAttributes = attributesToCopy.m_DirtySimpleAttributes;
            m_DirtyStructuredTagAttributes = attributesToCopy.m_DirtyStructuredTagAttributes;
            m_DirtyLabelAttributes = attributesToCopy.m_DirtyLabelAttributes;
            m_DirtyTypeOperandAttributes = attributesToCopy.m_DirtyTypeOperandAttributes;
            m_DirtyCodeBlockOperandAttributes = attributesToCopy.m_DirtyCodeBlockOperandAttributes;
            m_DirtyFbBlockAttributes = attributesToCopy.m_DirtyFbBlockAttributes;
            m_DirtyLibraryObjectAttributes = attributesToCopy.m_DirtyLibraryObjectAttributes;
            m_DirtyGeneralIdentAttributes = attributesToCopy.m_DirtyGeneralIdentAttributes;
            m_DirtyDbBlockAttributes = attributesToCopy.m_DirtyDbBlockAttributes;
            m_DirtyDataTypeBlockAttributes = attributesToCopy.m_DirtyDataTypeBlockAttributes;
            m_DirtyDataIndirectDbAttributes = attributesToCopy.m_DirtyDataIndirectDbAttributes;
            m_DirtyExpressionAttributes = attributesToCopy.m_DirtyExpressionAttributes;
            m_DirtyInstructionAttributes = attributesToCopy.m_DirtyInstructionAttributes;
            m_DirtyBlockInterfaceInfoAttributes = attributesToCopy.m_DirtyBlockInterfaceInfoAttributes;
            m_DirtyDirectTypeAttributes = attributesToCopy.m_DirtyDirectTypeAttributes;
            m_DirtyReferenceOperandAttributes = attributesToCopy.m_DirtyReferenceOperandAttributes;
            // Copying the flag rather than recomputing it keeps the copy's parameterless
            // HasAnyFlag equal to the source's.
            m_IsDirty = attributesToCopy.m_IsDirty;
            // The shared delegate means SetDirty on the copy notifies the same receiver as the
            // original.
            m_OnSetDirty = attributesToCopy.m_OnSetDirty;
        }

        /// <summary>
        /// Merges base identifier flags. A None argument returns at once, so neither the dirty flag
        /// nor the callback is touched. Otherwise the bits are ORed in and the call ends in the
        /// private SetDirty overload. That overload marks this instance dirty and, with a callback,
        /// passes on only the bits just given. Every other public overload follows this same
        /// sequence.
        /// </summary>
        public void SetDirty(BaseIdentAttributes dirtyAttribute)
        {
            // The test is exact equality with None, so any argument with at least one bit set goes
            // on to the merge.
            if (dirtyAttribute == BaseIdentAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            // OR keeps earlier flags: with A already set, passing B leaves A|B here. Passing A
            // again leaves the field unchanged but still sets the dirty flag and fires the
            // callback a second time.
            m_DirtyBaseIdentAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                // The delta instance has no callback, so its own SetDirty call takes the else
                // branch: it only marks itself dirty and cannot recurse back into the owner's
                // callback. Example: this field held A and the caller passes B; this field becomes
                // A|B while the delta holds only B.
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                // Resolves to the private overload, which sets this instance's dirty flag and then
                // invokes the callback with the delta. The merge has already happened, so an
                // exception thrown by the callback leaves the new bits in place.
                SetDirty(newAttribute);
            }
            else
            {
                // Without a callback, passing this only marks the instance dirty; the
                // null-conditional invoke then finds nothing to call.
                SetDirty(this);
            }
        }

        /// <summary>
        /// Operand category, with the same merge-then-notify sequence; HasFlag(OperandAttributes)
        /// sees the new bits as soon as this returns, and the category is reported second by
        /// DoActionWithDirtyAttributes.
        /// </summary>
        public void SetDirty(OperandAttributes dirtyAttribute)
        {
            if (dirtyAttribute == OperandAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyOperandAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                // As in every overload, the delta carries the argument as passed, including bits
                // this instance already had.
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Constant category; the merged value is reported third when dirty categories are
        /// enumerated.
        /// </summary>
        public void SetDirty(ConstantAttributes dirtyAttribute)
        {
            if (dirtyAttribute == ConstantAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyConstantAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Local constant category, kept apart from the constant category: setting one never sets
        /// bits in the other, and HasFlag on either sees only its own field.
        /// </summary>
        public void SetDirty(LocalConstantAttributes dirtyAttribute)
        {
            if (dirtyAttribute == LocalConstantAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyLocalConstantAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Named value type category; the receiver can tell it apart from the named value category
        /// only by the enum type of the delta's flags.
        /// </summary>
        public void SetDirty(NamedValueTypeIdentAttributes dirtyAttribute)
        {
            if (dirtyAttribute == NamedValueTypeIdentAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyNamedValueTypeIdentAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Named value category; a value passed here is never reflected in the named value type
        /// field declared just above it.
        /// </summary>
        public void SetDirty(NamedValueIdentAttributes dirtyAttribute)
        {
            if (dirtyAttribute == NamedValueIdentAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyNamedValueIdentAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Alarm category, reported seventh by DoActionWithDirtyAttributes and therefore in that
        /// position in ToString and GetDirtyAttributes.
        /// </summary>
        public void SetDirty(AlarmAttributes dirtyAttribute)
        {
            if (dirtyAttribute == AlarmAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyAlarmAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Storage category. The Simatic-named storage flags do not arrive here: that overload
        /// forwards to the WelratorStorageAttributes category instead.
        /// </summary>
        public void SetDirty(StorageAttributes dirtyAttribute)
        {
            if (dirtyAttribute == StorageAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyStorageAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// The storage flags under their older names: each is marked in the storage category under its
        /// current name, as the overload below does.
        /// </summary>
        public void SetDirty(SimaticStorageAttributes dirtyAttribute)
        {
            // Starting from None means an input holding none of the eight tested bits maps to
            // None, so the SetDirty call at the end returns at once without marking anything
            // dirty.
            var current = WelratorStorageAttributes.None;
            // Each test moves one bit across by name. For example, SimaticStorage_IdPath |
            // SimaticStorage_IsReadOnly becomes IdPath | IsReadOnly, and any other bits in the
            // input are dropped.
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_AbsOffset) != 0) current |= WelratorStorageAttributes.AbsOffset;
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_IdPath) != 0) current |= WelratorStorageAttributes.IdPath;
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_AccessedArea) != 0) current |= WelratorStorageAttributes.AccessedArea;
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_AccessModifier) != 0) current |= WelratorStorageAttributes.AccessModifier;
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_IsSymbolicOnly) != 0) current |= WelratorStorageAttributes.IsSymbolicOnly;
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_IsReadOnly) != 0) current |= WelratorStorageAttributes.IsReadOnly;
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_AccessObjects) != 0) current |= WelratorStorageAttributes.AccessObjects;
            if ((dirtyAttribute & SimaticStorageAttributes.SimaticStorage_Accessibility) != 0) current |= WelratorStorageAttributes.Accessibility;
            // The callback sees a delta in the WelratorStorageAttributes category only, so a
            // receiver never observes the Simatic-named enum.
            SetDirty(current);
        }

        /// <summary>
        /// This merges the WelratorStorageAttributes category, which is kept separate from
        /// StorageAttributes. None is ignored.
        /// </summary>
        public void SetDirty(WelratorStorageAttributes dirtyAttribute)
        {
            if (dirtyAttribute == WelratorStorageAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            // This is also where translated Simatic-named storage flags end up, so
            // HasFlag(WelratorStorageAttributes) answers for both spellings.
            m_DirtyWelratorStorageAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Interface category, merged and broadcast with the same sequence; a delta built here
        /// holds interface bits and nothing else.
        /// </summary>
        public void SetDirty(InterfaceAttributes dirtyAttribute)
        {
            if (dirtyAttribute == InterfaceAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyInterfaceAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Multi-instance category; repeated calls with the same bits still broadcast each time,
        /// because the None test looks only at the argument, not at what is already stored.
        /// </summary>
        public void SetDirty(MultiInstAttributes dirtyAttribute)
        {
            if (dirtyAttribute == MultiInstAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyMultiInstAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Address category; it is reported twelfth during enumeration, after the multi-instance
        /// category even though its field is declared earlier.
        /// </summary>
        public void SetDirty(AddressAttributes dirtyAttribute)
        {
            if (dirtyAttribute == AddressAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyAddressAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Block category, the general block flags; the FB, DB and data type block categories below
        /// each have their own field and overload.
        /// </summary>
        public void SetDirty(BlockAttributes dirtyAttribute)
        {
            if (dirtyAttribute == BlockAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyBlockAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Simple category; same sequence, and the dirty flag is set in both the callback and the
        /// non-callback branch.
        /// </summary>
        public void SetDirty(SimpleAttributes dirtyAttribute)
        {
            if (dirtyAttribute == SimpleAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtySimpleAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Structured tag category; after this call the parameterless HasAnyFlag returns true until
        /// Reset.
        /// </summary>
        public void SetDirty(StructuredTagAttributes dirtyAttribute)
        {
            if (dirtyAttribute == StructuredTagAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyStructuredTagAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Label category, reported sixteenth when dirty categories are enumerated.
        /// </summary>
        public void SetDirty(LabelAttributes dirtyAttribute)
        {
            if (dirtyAttribute == LabelAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyLabelAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Type operand category; the delta passed to the callback contains exactly the argument's
        /// bits in this category.
        /// </summary>
        public void SetDirty(TypeOperandAttributes dirtyAttribute)
        {
            if (dirtyAttribute == TypeOperandAttributes.None)
            {
                return; // avoid unnecessary object creation
            }
            m_DirtyTypeOperandAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Code block operand category, kept apart from the general operand category: flags set
        /// here are not visible to HasFlag(OperandAttributes).
        /// </summary>
        public void SetDirty(CodeBlockOperandAttributes dirtyAttribute)
        {
            if (dirtyAttribute == CodeBlockOperandAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyCodeBlockOperandAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// FB block category; passing None is a no-op, while any other value marks this instance
        /// dirty even if those bits were set before.
        /// </summary>
        public void SetDirty(FbBlockAttributes dirtyAttribute)
        {
            if (dirtyAttribute == FbBlockAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyFbBlockAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Library object category, reported twentieth during enumeration.
        /// </summary>
        public void SetDirty(LibraryObjectAttributes dirtyAttribute)
        {
            if (dirtyAttribute == LibraryObjectAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyLibraryObjectAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// General identifier category; same merge-then-notify sequence as the base category
        /// overload.
        /// </summary>
        public void SetDirty(GeneralIdentAttributes dirtyAttribute)
        {
            if (dirtyAttribute == GeneralIdentAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyGeneralIdentAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// DB block category, kept apart from the general block category.
        /// </summary>
        public void SetDirty(DbBlockAttributes dirtyAttribute)
        {
            if (dirtyAttribute == DbBlockAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyDbBlockAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Data type block category; reported twenty-third, just before the indirect DB category.
        /// </summary>
        public void SetDirty(DataTypeBlockAttributes dirtyAttribute)
        {
            if (dirtyAttribute == DataTypeBlockAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyDataTypeBlockAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// This stores into m_DirtyDataIndirectDbAttributes, whose name differs from the
        /// enum's name. Keep this field in step in the copy constructor, Reset and
        /// DoActionWithDirtyAttributes.
        /// </summary>
        public void SetDirty(IndirectDbAttributes dirtyAttribute)
        {
            if (dirtyAttribute == IndirectDbAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            // Because of the differing field name, this is the one assignment whose field name
            // does not simply add Dirty to the enum's name.
            m_DirtyDataIndirectDbAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Block interface info category, kept apart from the interface category. It sits before
        /// the expression overload here but is reported after the instruction category during
        /// enumeration.
        /// </summary>
        public void SetDirty(BlockInterfaceInfoAttributes dirtyAttribute)
        {
            if (dirtyAttribute == BlockInterfaceInfoAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyBlockInterfaceInfoAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Expression category, reported twenty-fifth during enumeration.
        /// </summary>
        public void SetDirty(ExpressionAttributes dirtyAttribute)
        {
            if (dirtyAttribute == ExpressionAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyExpressionAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Instruction category; same sequence as the other overloads.
        /// </summary>
        public void SetDirty(InstructionAttributes dirtyAttribute)
        {
            if (dirtyAttribute == InstructionAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyInstructionAttributes |= dirtyAttribute;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttribute);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Direct type category. The parameter is spelled in the plural, but it behaves like the
        /// others: None is ignored and any other value is merged and broadcast.
        /// </summary>
        public void SetDirty(DirectTypeAttributes dirtyAttributes)
        {
            if (dirtyAttributes == DirectTypeAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyDirectTypeAttributes |= dirtyAttributes;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttributes);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Reference operand category, the last one DoActionWithDirtyAttributes reports.
        /// </summary>
        public void SetDirty(ReferenceOperandAttributes dirtyAttributes)
        {
            if (dirtyAttributes == ReferenceOperandAttributes.None)
            {
                return; // avoid unnecessary object creation
            }

            m_DirtyReferenceOperandAttributes |= dirtyAttributes;

            // after merging this attribute into this instance collect all dirty attributes again
            // for broadcasting
            if (m_OnSetDirty != null)
            {
                var newAttribute = new IdentAttributes();
                newAttribute.SetDirty(dirtyAttributes);
                SetDirty(newAttribute);
            }
            else
            {
                SetDirty(this);
            }
        }

        /// <summary>
        /// Every public overload that merges something ends here. It marks this instance dirty
        /// whatever instance is passed, and then hands that instance to the callback if there is
        /// one. Being private, it lets no outside caller merge a whole IdentAttributes into this
        /// one.
        /// </summary>
        private void SetDirty(IdentAttributes changedAttributes)
        {
            // Set before the invoke, so a handler that looks at this instance through another
            // reference already sees it dirty.
            m_IsDirty = true;

            m_OnSetDirty?.Invoke(changedAttributes);
        }

        /// <summary>
        /// True when any bit of the argument is set in the category, not only when all are. With
        /// the field holding A and an argument of A|B the result is true, and a None argument
        /// always gives false. This differs from Enum.HasFlag, which requires every bit and returns
        /// true for zero. The remaining HasFlag overloads use the same test on their own field.
        /// </summary>
        public bool HasFlag(BaseIdentAttributes dirtyAttribute)
        {
            return (m_DirtyBaseIdentAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(OperandAttributes dirtyAttribute)
        {
            return (m_DirtyOperandAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(ConstantAttributes dirtyAttribute)
        {
            return (m_DirtyConstantAttributes & dirtyAttribute) != 0;
        }

        /// <summary>
        /// Reads only the named value type field; bits set through the NamedValueIdentAttributes
        /// overload are not seen here.
        /// </summary>
        public bool HasFlag(NamedValueTypeIdentAttributes dirtyAttribute)
        {
            return (m_DirtyNamedValueTypeIdentAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(NamedValueIdentAttributes dirtyAttribute)
        {
            return (m_DirtyNamedValueIdentAttributes & dirtyAttribute) != 0;
        }

        /// <summary>
        /// Local constant bits only; the constant category is checked by its own overload.
        /// </summary>
        public bool HasFlag(LocalConstantAttributes dirtyAttribute)
        {
            return (m_DirtyLocalConstantAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(AlarmAttributes dirtyAttribute)
        {
            return (m_DirtyAlarmAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(StorageAttributes dirtyAttribute)
        {
            return (m_DirtyStorageAttributes & dirtyAttribute) != 0;
        }

        /// <summary>
        /// Also true for flags that arrived through the Simatic-named storage overload, since those
        /// were translated into this field.
        /// </summary>
        public bool HasFlag(WelratorStorageAttributes dirtyAttribute)
        {
            return (m_DirtyWelratorStorageAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(InterfaceAttributes dirtyAttribute)
        {
            return (m_DirtyInterfaceAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(MultiInstAttributes dirtyAttribute)
        {
            return (m_DirtyMultiInstAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(AddressAttributes dirtyAttribute)
        {
            return (m_DirtyAddressAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(BlockAttributes dirtyAttribute)
        {
            return (m_DirtyBlockAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(SimpleAttributes dirtyAttribute)
        {
            return (m_DirtySimpleAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(StructuredTagAttributes dirtyAttribute)
        {
            return (m_DirtyStructuredTagAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(LabelAttributes dirtyAttribute)
        {
            return (m_DirtyLabelAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(TypeOperandAttributes dirtyAttribute)
        {
            return (m_DirtyTypeOperandAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(CodeBlockOperandAttributes dirtyAttribute)
        {
            return (m_DirtyCodeBlockOperandAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(FbBlockAttributes dirtyAttribute)
        {
            return (m_DirtyFbBlockAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(LibraryObjectAttributes dirtyAttribute)
        {
            return (m_DirtyLibraryObjectAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(GeneralIdentAttributes dirtyAttribute)
        {
            return (m_DirtyGeneralIdentAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(DbBlockAttributes dirtyAttribute)
        {
            return (m_DirtyDbBlockAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(DataTypeBlockAttributes dirtyAttribute)
        {
            return (m_DirtyDataTypeBlockAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(IndirectDbAttributes dirtyAttribute)
        {
            // Reads the differently named indirect DB field.
            return (m_DirtyDataIndirectDbAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(ExpressionAttributes dirtyAttribute)
        {
            return (m_DirtyExpressionAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(BlockInterfaceInfoAttributes dirtyAttribute)
        {
            return (m_DirtyBlockInterfaceInfoAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(InstructionAttributes dirtyAttribute)
        {
            return (m_DirtyInstructionAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(DirectTypeAttributes dirtyAttribute)
        {
            return (m_DirtyDirectTypeAttributes & dirtyAttribute) != 0;
        }

        public bool HasFlag(ReferenceOperandAttributes dirtyAttribute)
        {
            // Last of the per-category HasFlag tests; none of them look at the overall dirty flag.
            return (m_DirtyReferenceOperandAttributes & dirtyAttribute) != 0;
        }

        /// <summary>
        /// Delegates to a HasAnyFlag extension imported from the PlcLanguages utilities namespace,
        /// so its exact result comes from that extension. HasFlag above gives the plain any-bit
        /// test without it. The remaining overloads follow the same pattern for their own fields.
        /// </summary>
        public bool HasAnyFlag(BaseIdentAttributes dirtyAttribute)
        {
            return m_DirtyBaseIdentAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(OperandAttributes dirtyAttribute)
        {
            return m_DirtyOperandAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(ConstantAttributes dirtyAttribute)
        {
            return m_DirtyConstantAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(LocalConstantAttributes dirtyAttribute)
        {
            return m_DirtyLocalConstantAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(NamedValueTypeIdentAttributes dirtyAttribute)
        {
            return m_DirtyNamedValueTypeIdentAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(NamedValueIdentAttributes dirtyAttribute)
        {
            return m_DirtyNamedValueIdentAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(AlarmAttributes dirtyAttribute)
        {
            return m_DirtyAlarmAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(StorageAttributes dirtyAttribute)
        {
            // Checks only the storage field; the Welrator storage field has its own overload
            // below.
            return m_DirtyStorageAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(WelratorStorageAttributes dirtyAttribute)
        {
            return m_DirtyWelratorStorageAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(InterfaceAttributes dirtyAttribute)
        {
            return m_DirtyInterfaceAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(MultiInstAttributes dirtyAttribute)
        {
            return m_DirtyMultiInstAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(AddressAttributes dirtyAttribute)
        {
            return m_DirtyAddressAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(BlockAttributes dirtyAttribute)
        {
            return m_DirtyBlockAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(SimpleAttributes dirtyAttribute)
        {
            return m_DirtySimpleAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(StructuredTagAttributes dirtyAttribute)
        {
            return m_DirtyStructuredTagAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(LabelAttributes dirtyAttribute)
        {
            return m_DirtyLabelAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(TypeOperandAttributes dirtyAttribute)
        {
            return m_DirtyTypeOperandAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(CodeBlockOperandAttributes dirtyAttribute)
        {
            return m_DirtyCodeBlockOperandAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(FbBlockAttributes dirtyAttribute)
        {
            return m_DirtyFbBlockAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(LibraryObjectAttributes dirtyAttribute)
        {
            return m_DirtyLibraryObjectAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(GeneralIdentAttributes dirtyAttribute)
        {
            return m_DirtyGeneralIdentAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(DbBlockAttributes dirtyAttribute)
        {
            return m_DirtyDbBlockAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(DataTypeBlockAttributes dirtyAttribute)
        {
            return m_DirtyDataTypeBlockAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(IndirectDbAttributes dirtyAttribute)
        {
            // Uses the indirect DB field, as the matching HasFlag does.
            return m_DirtyDataIndirectDbAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(ExpressionAttributes dirtyAttribute)
        {
            return m_DirtyExpressionAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(BlockInterfaceInfoAttributes dirtyAttribute)
        {
            return m_DirtyBlockInterfaceInfoAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(InstructionAttributes dirtyAttribute)
        {
            return m_DirtyInstructionAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(DirectTypeAttributes dirtyAttribute)
        {
            return m_DirtyDirectTypeAttributes.HasAnyFlag(dirtyAttribute);
        }

        public bool HasAnyFlag(ReferenceOperandAttributes dirtyAttribute)
        {
            // Last per-category overload; the parameterless HasAnyFlag below answers for the
            // object as a whole.
            return m_DirtyReferenceOperandAttributes.HasAnyFlag(dirtyAttribute);
        }

        /// <summary>
        /// Clears every category and the dirty flag but keeps the callback, and notifies no one, so
        /// a receiver is not told that the flags were cleared. The constructor relies on it to
        /// start clean.
        /// </summary>
        public void Reset()
        {
            m_DirtyBaseIdentAttributes = BaseIdentAttributes.None;
            m_DirtyOperandAttributes = OperandAttributes.None;
            m_DirtyConstantAttributes = ConstantAttributes.None;
            m_DirtyLocalConstantAttributes = LocalConstantAttributes.None;
            m_DirtyNamedValueTypeIdentAttributes = NamedValueTypeIdentAttributes.None;
            m_DirtyNamedValueIdentAttributes = NamedValueIdentAttributes.None;
            m_DirtyAlarmAttributes = AlarmAttributes.None;
            m_DirtyStorageAttributes = StorageAttributes.None;
            m_DirtyWelratorStorageAttributes = WelratorStorageAttributes.None;
            m_DirtyInterfaceAttributes = InterfaceAttributes.None;
            m_DirtyMultiInstAttributes = MultiInstAttributes.None;
            m_DirtyAddressAttributes = AddressAttributes.None;
            m_DirtyBlockAttributes = BlockAttributes.None;
            m_DirtySimpleAttributes = SimpleAttributes.None;
            m_DirtyStructuredTagAttributes = StructuredTagAttributes.None;
            m_DirtyLabelAttributes = LabelAttributes.None;
            m_DirtyTypeOperandAttributes = TypeOperandAttributes.None;
            m_DirtyCodeBlockOperandAttributes = CodeBlockOperandAttributes.None;
            m_DirtyFbBlockAttributes = FbBlockAttributes.None;
            m_DirtyLibraryObjectAttributes = LibraryObjectAttributes.None;
            m_DirtyGeneralIdentAttributes = GeneralIdentAttributes.None;
            m_DirtyDbBlockAttributes = DbBlockAttributes.None;
            m_DirtyDataTypeBlockAttributes = DataTypeBlockAttributes.None;
            m_DirtyDataIndirectDbAttributes = IndirectDbAttributes.None;
            m_DirtyExpressionAttributes = ExpressionAttributes.None;
            m_DirtyInstructionAttributes = InstructionAttributes.None;
            m_DirtyBlockInterfaceInfoAttributes = BlockInterfaceInfoAttributes.None;
            m_DirtyReferenceOperandAttributes = ReferenceOperandAttributes.None;
            m_DirtyDirectTypeAttributes = DirectTypeAttributes.None;
            // Clearing the flag here is what makes the parameterless HasAnyFlag return false
            // again; no other member sets it back.
            m_IsDirty = false;
        }

        /// <summary>
        /// Returns the overall flag rather than testing each category. It is true after any
        /// SetDirty that merged a non-None value, and in a copy of such an instance, until Reset
        /// runs.
        /// </summary>
        public bool HasAnyFlag()
        {
            return m_IsDirty;
        }

        public override String ToString()
        {
            // The builder gets the dirty flag and the enumerating method as a delegate, so the
            // text is built from the current flags each time ToString runs.
            var builder = new IdentAttributeStringBuilder(m_IsDirty, DoActionWithDirtyAttributes);
            return builder.GetString();
        }

        public IList<Enum> GetDirtyAttributes()
        {
            // The collector gets the enumerating method as a delegate. It receives one boxed value
            // per non-None category, in the order of DoActionWithDirtyAttributes, and nothing at
            // all when every category is None.
            var attributeCollector = new DirtyAttributeCollector(DoActionWithDirtyAttributes);
            return attributeCollector.GetDirtyAttributes();
        }

        /// <summary>
        /// Calls action once per non-None category and passes that category's combined flags as one
        /// boxed Enum, not once per bit. Example: with the operand field at A|B and the alarm field
        /// at C, there are two calls, operand first. A category left out here would be missing from
        /// ToString and GetDirtyAttributes even though HasFlag still sees it.
        /// </summary>
        private void DoActionWithDirtyAttributes(Action<Enum> action)
        {
            if (m_DirtyBaseIdentAttributes != BaseIdentAttributes.None)
            {
                action(m_DirtyBaseIdentAttributes);
            }

            if (m_DirtyOperandAttributes != OperandAttributes.None)
            {
                action(m_DirtyOperandAttributes);
            }

            if (m_DirtyConstantAttributes != ConstantAttributes.None)
            {
                action(m_DirtyConstantAttributes);
            }

            if (m_DirtyLocalConstantAttributes != LocalConstantAttributes.None)
            {
                action(m_DirtyLocalConstantAttributes);
            }

            if (m_DirtyNamedValueTypeIdentAttributes != NamedValueTypeIdentAttributes.None)
            {
                action(m_DirtyNamedValueTypeIdentAttributes);
            }

            if (m_DirtyNamedValueIdentAttributes != NamedValueIdentAttributes.None)
            {
                action(m_DirtyNamedValueIdentAttributes);
            }

            if (m_DirtyAlarmAttributes != AlarmAttributes.None)
            {
                action(m_DirtyAlarmAttributes);
            }

            if (m_DirtyStorageAttributes != StorageAttributes.None)
            {
                action(m_DirtyStorageAttributes);
            }

            // Reported right after the storage category; translated Simatic-named storage flags
            // appear here.
            if (m_DirtyWelratorStorageAttributes != WelratorStorageAttributes.None)
            {
                action(m_DirtyWelratorStorageAttributes);
            }

            if (m_DirtyInterfaceAttributes != InterfaceAttributes.None)
            {
                action(m_DirtyInterfaceAttributes);
            }

            if (m_DirtyMultiInstAttributes != MultiInstAttributes.None)
            {
                action(m_DirtyMultiInstAttributes);
            }

            if (m_DirtyAddressAttributes != AddressAttributes.None)
            {
                action(m_DirtyAddressAttributes);
            }

            if (m_DirtyBlockAttributes != BlockAttributes.None)
            {
                action(m_DirtyBlockAttributes);
            }

            if (m_DirtySimpleAttributes != SimpleAttributes.None)
            {
                action(m_DirtySimpleAttributes);
            }

            if (m_DirtyStructuredTagAttributes != StructuredTagAttributes.None)
            {
                action(m_DirtyStructuredTagAttributes);
            }

            if (m_DirtyLabelAttributes != LabelAttributes.None)
            {
                action(m_DirtyLabelAttributes);
            }

            if (m_DirtyTypeOperandAttributes != TypeOperandAttributes.None)
            {
                action(m_DirtyTypeOperandAttributes);
            }

            if (m_DirtyCodeBlockOperandAttributes != CodeBlockOperandAttributes.None)
            {
                action(m_DirtyCodeBlockOperandAttributes);
            }

            if (m_DirtyFbBlockAttributes != FbBlockAttributes.None)
            {
                action(m_DirtyFbBlockAttributes);
            }

            if (m_DirtyLibraryObjectAttributes != LibraryObjectAttributes.None)
            {
                action(m_DirtyLibraryObjectAttributes);
            }

            if (m_DirtyGeneralIdentAttributes != GeneralIdentAttributes.None)
            {
                action(m_DirtyGeneralIdentAttributes);
            }

            if (m_DirtyDbBlockAttributes != DbBlockAttributes.None)
            {
                action(m_DirtyDbBlockAttributes);
            }

            if (m_DirtyDataTypeBlockAttributes != DataTypeBlockAttributes.None)
            {
                action(m_DirtyDataTypeBlockAttributes);
            }

            // Uses the differently named indirect DB field.
            if (m_DirtyDataIndirectDbAttributes != IndirectDbAttributes.None)
            {
                action(m_DirtyDataIndirectDbAttributes);
            }

            if (m_DirtyExpressionAttributes != ExpressionAttributes.None)
            {
                action(m_DirtyExpressionAttributes);
            }

            if (m_DirtyInstructionAttributes != InstructionAttributes.None)
            {
                action(m_DirtyInstructionAttributes);
            }

            // Block interface info is reported after the instruction category, even though its
            // overloads appear earlier in the class.
            if (m_DirtyBlockInterfaceInfoAttributes != BlockInterfaceInfoAttributes.None)
            {
                action(m_DirtyBlockInterfaceInfoAttributes);
            }

            if (m_DirtyDirectTypeAttributes != DirectTypeAttributes.None)
            {
                action(m_DirtyDirectTypeAttributes);
            }

            // Last category reported; anything added to the class after it must also be added here
            // to appear in the string and the list.
            if (m_DirtyReferenceOperandAttributes != ReferenceOperandAttributes.None)
            {
                action(m_DirtyReferenceOperandAttributes);
            }
        }
    }
}
