namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;

    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame.Notification;

    /// <summary>
    /// Base class for types, absolute and relative data operands
    /// </summary>
    [DebuggerDisplay("[Operand] {Name}  refId={RefId}  state={IdentState}")]
    internal class Operand : Ident, IOperandPrivate
    {
        /// <summary>
        /// Constructor
        /// if we merge something, we have to call FinishUpdate!
        /// </summary>
        internal Operand(TempOperandData tempOperandData)
            : base(tempOperandData)
        {
        }

        /// <summary>
        /// This Property defines the current IdentData.
        /// </summary>
        private TempOperandData Data
        {
            get 
            {
                // The cast assumes IdentData of an operand is always TempOperandData; any other
                // payload makes this throw InvalidCastException.
                return (TempOperandData)this.IdentData;    
            }
        }

        /// <summary>
        /// Gets/sets the bit width of this operand. (only valid if its an IntegerType)
        /// </summary>
        public virtual uint BitSize
        {
            get
            {
                return this.Data.BitSize;
            }

            set
            {
                // Setting the same width again is a no-op, so it neither marks the data type as
                // changed nor dirties the attribute.
                if (this.BitSize != value)
                {
                    this.Data.BitSize = value;
                    // BitSize counts as a data type change for listeners, even though the type
                    // class itself stays the same.
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.DataType;
                    this.DirtyAttributes.SetDirty(OperandAttributes.BitSize);
                }
            }
        }

        /// <summary>
        /// Gets the Width of the DataType for this operand (only valid if its an IntegerType)
        /// </summary>
        public OperandWidth Width
        {
            get
            {
                // The width is derived from the type class alone, so it does not reflect a BitSize
                // set on this operand.
                return this.Type.TypeClass.TypeToWidth();
            }
        }

        /// <summary>
        /// Gets/sets the reference to a data type operand custom data type (only
        /// valid if TypeClass.IsCustomDataType)
        /// </summary>
        public ITypeOperand DataTypeReference
        {
            get
            {
                // A stored reference id of 0 means no data type reference and yields null.
                return TempOperandDataHelper.GetDataTypeObjectReference(refId => this.BaseIdentManagerPrivate.Get(refId), this.Data.DataTypeReference);
            }

            set
            {
                this.EnsureNotInReadOnlyMode();

                // A null value is stored as reference id 0, the same encoding the getter treats as
                // "no reference".
                int refId = value != null ? value.RefId : 0;

                if (this.Data.DataTypeReference != refId)
                {
                    if (value != null)
                    {
                        // Only a non-null target can be checked for being a temporary ident;
                        // clearing the reference skips this check.
                        this.CheckForLinkToTemporaryIdent((value).RefId);
                    }

                    // The old reference, the new id, the dirty mark and the subclass hook all run
                    // inside one transaction so they commit or roll back together.
                    using (this.BaseIdentManagerPrivate.Transaction())
                    {
                        // The old reference must be read before the id is overwritten, otherwise
                        // the hook would receive the new reference twice.
                        ITypeOperand oldDataTypeReference = this.DataTypeReference;

                        this.Data.DataTypeReference = refId;
                        this.DirtyAttributes.SetDirty(OperandAttributes.DataTypeReference);

                        this.HandleDataTypeReferenceChange(oldDataTypeReference, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the properties of this operand, given as SplSwType
        /// </summary>
        public virtual ISplSwType Type
        {
            get
            {
                return this.ImType.SplSwType;
            }

            set
            {
                // Assigning via the SplSwType path always goes through the ImType setter, so the
                // same equality check and change flags apply.
                this.ImType = ImTypeFactory.CreateImTypeFromSplType(value);
            }
        }

        /// <summary>
        /// Gets/sets the properties of this operand, given as ImType
        /// </summary>
        public virtual IImType ImType
        {
            get
            {
                return this.Data.SwType;
            }

            set
            {
                // Types are treated as equal when Rid, TypeClass and Name all match; any other
                // difference counts as a change.
                if (this.ImType.Rid == value.Rid && this.ImType.TypeClass == value.TypeClass
                    && this.ImType.Name == value.Name)
                {
                    // Returning before the change check lets an unchanged assignment succeed even
                    // when the ident may not be changed.
                    return;
                }

                // This throws before any state is touched, so a refused change leaves the data and
                // flags as they were.
                this.CheckCanChangeIdent_OtherwiseThrow();

                this.Data.SwType = value;
                this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.DataType;

                // A type change is reported both as an extended data type change and as a SwClass
                // change.
                this.ChangeTypes |= IdentChangeTypes.SwClass;
                this.DirtyAttributes.SetDirty(OperandAttributes.TypeData);
            }
        }

        /// <summary>
        /// DEPRECATED: Use GetAbsDispString(Mnemonic mnemonic) instead!
        /// Absolute display String get of this operand. (Displaystring of DB-Number is mandatory for DBT-Structure)
        /// </summary>
        public String AbsDispString
        {
            get
            {
                // Equivalent to calling GetAbsDispString with Mnemonic.Undefined.
                return this.GetAbsDispString(Mnemonic.Undefined);
            }
        }

        /// <summary>
        /// Gets the absolute display string for this operand. (Displaystring of DB-Number is mandatory for DBT-Structure, if requested in databaseType)
        /// </summary>
        public virtual String GetAbsDispString(Mnemonic mnemonic = Mnemonic.Undefined)
        {
            // The base operand has no absolute address, so it returns an empty string; subclasses
            // supply the real text.
            return String.Empty;
        }

        /// <summary>
        /// Handles the specific updating when the data type reference changes.
        /// </summary>
        /// <param name="oldReference">
        /// The old reference.
        /// </param>
        /// <param name="newReference">
        /// The new reference.
        /// </param>
        internal virtual void HandleDataTypeReferenceChange(ITypeOperand oldReference, ITypeOperand newReference)
        {
        }

        /// <summary>
        /// Remove all references to other idents in case the current IdentManagerMode has to be changed.
        /// E.g. removes the reference to the UDT from a UserDefinedDatablock.
        /// Used by the current switch iH/Sim.
        /// </summary>
        internal override void RemoveReferenceToOtherIdent()
        {
            // Goes through the public setter, so the transaction, dirty marking and
            // HandleDataTypeReferenceChange also run when clearing.
            this.DataTypeReference = null;
        }

        /// <summary>
        /// Returns an IImType instance representing exactly this.
        /// Will be overwritten by operands that have more information
        /// than their TypeClass in their implementation type.
        /// </summary>
        /// <returns>Returns an IImType instance representing exactly this.</returns>
        public virtual IImType CreateImType()
        {
            // The base implementation carries no type information beyond undefined; subclasses
            // override it.
            return ImTypeFactory.CreateUndefType();
        }

        /// <summary>
        /// Gets/sets the reference to a data type operand custom data type (only
        /// valid if TypeClass.IsCustomDataType).
        /// </summary>
        int IOperandPrivate.DataTypeReferenceId
        {
            get
            {
                return this.Data.DataTypeReference;
            }

            set
            {
                // Unlike the public DataTypeReference setter, this raw id path skips the read-only
                // check, the temporary-ident check and HandleDataTypeReferenceChange.
                if (this.Data.DataTypeReference != value)
                {
                    using (this.BaseIdentManagerPrivate.Transaction())
                    {
                        this.Data.DataTypeReference = value;
                        this.DirtyAttributes.SetDirty(OperandAttributes.DataTypeReference);
                    }
                }
            }
        }

        /// <summary>
        /// This method checks the type of an operand in the operand base class. The class IOperand defines the virtual
        /// method CheckType. In the OperandParts of the different operands the polymorphism is being used for type 
        /// checks of the corresponding operand ( by the overwriting of the virtual method). This has e.g. meaning for 
        /// StructComponents, if the method IsTypeCompatibleFor called and than e.g. GetTypeFast method is being called 
        /// to get the type of the local operand. This method calls then the overwritten method for the structComponents.
        /// </summary>
        /// <param name="typeName">
        /// name of operand
        /// </param>
        /// <param name="number">
        /// The number.
        /// </param>
        /// <param name="operandType">
        /// type of operand
        /// </param>
        /// <returns>
        /// a <see cref="IdentStates"/> value indicating the type difference
        /// </returns>
        protected IdentStates CheckType(string typeName, uint number, TypeClass operandType)
        {
            // Null is mapped to an empty string so that it compares the same way as a type with an
            // empty default name.
            if (typeName == null)
            {
                // Oh, this is breaking the dependencies!
                // The default of a type is an empty string!
                typeName = string.Empty;
            }

            IdentStates states = IdentStates.Undefined;
            IImType type = this.ImType;

            // Any of these conditions flags the operand as inconsistent, including a name, class
            // or number mismatch against the expected type.
            if (
                type.TypeClass == TypeClass.Invalid ||
                type.TypeClass == TypeClass.DbAnyPointer ||
                type.Name == null ||
                (this.IsTypeNameDifferent(typeName)) ||
                operandType != type.TypeClass ||
                number != type.Rid)
            {
                // there is an error (value or type of operand is not valid) or
                // there was a type correction
                states |= IdentStates.OperandSwClassInconsistency;
                // Besides returning the state, this has the side effect of marking the ident as
                // modified with an invalid type.
                this.IdentModifiedState |= IdentModified.InvalidType;
            }

            return states;
        }

        /// <summary>
        /// this method compares oldTypeName (from StepIdent) with the name that we got from a Type (passed parameter)
        /// </summary>
        /// <param name="typeName">
        /// the type name
        /// </param>
        /// <returns>a boolean value that is true if the names are not equals</returns>
        public bool IsTypeNameDifferent(string typeName)
        {
            var type = this.ImType;
            // The comparison is case-sensitive and culture-invariant, so "Int" and "INT" count as
            // different.
            return string.Compare(typeName, type.Name, false, CultureInfo.InvariantCulture) != 0;
        }

        /// <summary>
        /// Merges the Ident with the old ident and does the internal reference invalidation.
        /// Additionally, the merge will be added to the BlockIdentEventDispatcher.
        /// </summary>
        /// <param name="oldIdent">
        /// The old ident that should be merged.
        /// </param>
        /// <param name="myEventDispatcher">
        /// The event dispatcher
        /// </param>
        protected void MergeIdentAndInvalidateInternalReferencesAndAddToDispatcher(IIdent oldIdent, IIdentEventDispatcher myEventDispatcher)
        {
            this.MergeIdentAndInvalidateInternalReferences(oldIdent);
            // The merge is registered with the dispatcher only after the references have been
            // invalidated and merged.
            myEventDispatcher.AddMergedIdents(oldIdent, this, NotificationType.Added);
        }

        /// <summary>
        /// Merges the Ident with the old ident and does the internal reference invalidation.
        /// </summary>
        /// <param name="oldIdent">
        /// The old ident that should be merged.
        /// </param>
        /// <returns>
        /// Returns the referencing idents.
        /// </returns>
        protected IList<IIdent> MergeIdentAndInvalidateInternalReferences(IIdent oldIdent)
        {
            // rempve the reference from the old merged ident to the current/merged ident and do the needed invalid marking
            foreach (int refIDRecipient in ((Ident)oldIdent).IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                ((Ident)this.BaseIdentManagerPrivate.Get(refIDRecipient)).TempIdentState |= IdentStates.OperandSwClassInconsistencyTreatmentInternalRefInvalidated;
            }

            // MergeIdent fills this list with the referencing idents, which are returned to the
            // caller.
            IList<IIdent> refIds = new List<IIdent>();
            this.MergeIdent(oldIdent, refIds, true, true);
            return refIds;
        }

        /// <summary>
        /// Visitor pattern
        /// </summary>
        /// <param name="tdv"> ITypeDataVisitor from DOLInternal</param>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_Operand(this);
        }
    }
}
