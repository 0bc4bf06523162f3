/*
 * Holds the per-level state used while walking the members of a block declaration: the
 * declaration, the type data the current members sit inside, their remanence, the bit size of a
 * bool and whether the PLC is classic. A root context is built from a declaration. Child contexts
 * are built from a parent and copy its declaration, classic flag and cached bool size. Inside
 * type, bool size and data-block remanence are worked out lazily, falling back on the parent where
 * needed. The Create factories return a MemberContextShadow when the parent is one or an external
 * root is given.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    [DebuggerDisplay("context={Declaration}  inside={m_InsideType}")]
    class MemberContext
    {
        /// <summary>
        /// Filled lazily by InsideType or set directly through its setter.
        /// </summary>
        ITypeDataPrivate m_InsideType;
        readonly TypeDataKind m_InsideTypeKind;
        /// <summary>
        /// Zero means not computed yet; the getter caches 1 or 8 here.
        /// </summary>
        byte m_BoolBitSize;
        /// <summary>
        /// Raw value; the FixedRemanence getter may translate RemanenceDefault for data blocks
        /// without changing this field.
        /// </summary>
        ParameterArea m_FixedRemanence;

        public IDeclaration Declaration { get; private set; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] public TypeDataKind InsideTypeKind { get { return m_InsideTypeKind; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ITypeDataPrivate InsideType
        {
            get
            {
                // Only a root context rebuilds its type data, when none is cached or the cached
                // one has an invalid RIdRaw; a non-root context keeps whatever it holds.
                if (m_InsideType == null || !m_InsideType.RIdRaw.IsValid)
                {
                    if (IsRootContext)
                    {
                        m_InsideType = TypeDataFactory.Instance.CreateFromDeclaration(Declaration, this);
                    }
                }

                // Not set: Use the inside type from parent
                if (m_InsideType == null && ParentContext != null)
                {
                    // The parent's getter runs in turn, so a chain of children resolves upward
                    // until some ancestor holds type data or the root creates it.
                    m_InsideType = ParentContext.InsideType;
                }
                return m_InsideType;
            }
            set
            {
                m_InsideType = value;
            }
        }

        public bool IsRootContext
        {
            get
            {
                return this.m_InsideTypeKind == TypeDataKind.Declaration;
            }
        }

        public MemberContext ParentContext { get; private set; }
        public virtual bool InsideSymbolicAccessBlock
        {
            get
            {
                // The root reads the declaration, a block call defers to its parent, and any other
                // kind asks the type data it sits inside.
                if (IsRootContext)
                {
                    return Declaration.SymbolicAccessOnly;
                }
                else if (InsideTypeKind == TypeDataKind.BlockCall)
                {
                    return ParentContext.InsideSymbolicAccessBlock;
                }
                else
                {
                    return InsideType.IsSymbolicAccessBlock;
                }
            }
        }

        public virtual bool InsideLibraryType
        {
            get
            {
                // Outside the root, a context counts as inside a library type when its inside type
                // has a LibBlockRef.
                if (IsRootContext)
                {
                    return Declaration.IsLibraryBlockOrIDB;
                }
                else
                {
                    return InsideType.LibBlockRef != null;
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ParameterArea FixedRemanence
        {
            get
            {
                // For a data block, RemanenceDefault is resolved on every read into Retain or
                // NonRetain by Utilities.IsDbRetained; other families and other values are
                // returned as stored.
                if ((m_FixedRemanence == ParameterArea.RemanenceDefault) && (Declaration.BlockTypeFamily == BlockTypeFamily.Datablock))
                {
                    return Utilities.IsDbRetained(Declaration) ? ParameterArea.Retain : ParameterArea.NonRetain;
                }
                else
                {
                    return m_FixedRemanence;
                }
            }
            protected set
            {
                m_FixedRemanence = value;
            }
        }

        public ILine RemanenceOwner { get; private set; }

        public void SetRemanenceOwner(ILine member)
        {
            // An owner is replaced only when one already exists, and only by a member at depth 1;
            // deeper members leave it unchanged, and a context without an owner never gets one
            // here.
            if (RemanenceOwner != null)
            {
                System.Diagnostics.Debug.Assert(member.MemberID.Depth > 0);
                if (member.MemberID.Depth == 1)
                {
                    RemanenceOwner = member;
                }
            }
        }

        /// <summary>
        /// Gets the bool bit size.
        /// </summary>
        /// <value>
        /// The bool bit size.
        /// </value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public uint BoolBitSize
        {
            get
            {
                // Every branch stores 1 or 8, so the value is computed once and stays until
                // UpdateFixedRemanence clears it.
                if (m_BoolBitSize == 0)
                {
                    switch (InsideTypeKind)
                    {
                        case TypeDataKind.BlockCall:
                        // A call of a library type whose operand type is not SLib_Bit_8 uses 1
                        // bit; otherwise the parent's size is taken, or 1 when there is no parent.
                        if (this.InsideLibraryType && InsideType.OperandType != TypeClass.SLib_Bit_8)
                        {
                            m_BoolBitSize = 1;
                        }
                        else if (ParentContext != null)
                        {
                            m_BoolBitSize = (byte)(ParentContext.BoolBitSize);
                        }
                        else
                        {
                            m_BoolBitSize = 1;
                        }
                        break;

                        case TypeDataKind.StructMember:
                        // Struct members follow only the byte-bool feature, without looking at
                        // symbolic access.
                        m_BoolBitSize = (byte)(Declaration.Features.SupportsByteBool ? 8 : 1);
                        break;

                        case TypeDataKind.ArrayElem:
                        case TypeDataKind.Declaration:
                        if (Declaration.Features.SupportsByteBool)
                        {
                            bool isLibrarySlFB = InsideLibraryType
                                                 && ((Declaration.BlockTypeFamily == BlockTypeFamily.Functionblock && Declaration.BlockType == BlockClass.F_build_in_block
                                                      || Declaration.BlockTypeFamily == BlockTypeFamily.Datablock && Declaration.BlockType == BlockClass.F_build_in_block));
                            // With byte bools supported, an FB or DB of class F_build_in_block
                            // inside a library type uses 1 bit, other symbolic-access contexts 8
                            // and the rest 1; a non-library symbolic-access block gives 8.
                            if (isLibrarySlFB)
                            {
                                m_BoolBitSize = 1;
                            }
                            else if (InsideSymbolicAccessBlock)
                            {
                                m_BoolBitSize = 8;
                            }
                            else
                            {
                                m_BoolBitSize = 1;
                            }
                        }
                        else
                        {
                            m_BoolBitSize = 1;
                        }
                        break;

                        default:
                        m_BoolBitSize = 1;
                        // Unknown kinds fall back to 1 and raise a debug failure.
                        System.Diagnostics.Debug.Fail("Illegal code detected");
                        break;
                    }
                }
                return m_BoolBitSize;
            }
            protected set
            {
                // The value is cast to byte; the range is checked only by the debug assertion.
                System.Diagnostics.Debug.Assert(value <= byte.MaxValue, "Set bool bit size is out of range");
                m_BoolBitSize = (byte)value;
            }
        }

        public bool IsClassicPLC { get; protected set; }

        public bool IsPlusPLC { get { return !IsClassicPLC; } }

        public void SetClassicPLC(bool isClassicPLC)
        {
            IsClassicPLC = isClassicPLC;
        }

        public virtual bool GenerateOffsets1200V3 { get { return Declaration.Features.GenerateOffsets1200V3; } }
        /// <summary>
        /// True only for a plus PLC whose features do not ask for GenerateOffsets1200V3.
        /// </summary>
        public bool SimplifiedArrayRIdAllocation { get { return IsPlusPLC && !GenerateOffsets1200V3; } }
        public virtual bool SupportsConstInTypeDefinition { get { return true; } }

        /// <summary>
        /// Leaves the parent, classic flag and remanence unset and the bool size at 0.
        /// </summary>
        internal MemberContext(IDeclaration decl, TypeDataKind insideKind)
        {
            if (decl == null)
                throw new ArgumentNullException("decl");
            Declaration = decl;
            m_InsideTypeKind = insideKind;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberContext" /> class.
        /// </summary>
        public MemberContext(IDeclaration decl)
            : this(decl, TypeDataKind.Declaration)
        {
            // A root context copies the declaration's classic flag and computes its remanence at
            // once.
            IsClassicPLC = decl.IsClassicPLC;
            UpdateFixedRemanence();
        }

        protected MemberContext(MemberContext parentContext, TypeDataKind insideTypeKind)
        {
            if (parentContext == null)
                throw new ArgumentNullException("parentContext");
            ParentContext = parentContext;
            Declaration = parentContext.Declaration;
            IsClassicPLC = parentContext.IsClassicPLC;
            m_InsideTypeKind = insideTypeKind;
            // The raw cached size is copied, so a parent's 0 lets the child compute its own, while
            // a parent's computed size is kept unless UpdateFixedRemanence clears it.
            m_BoolBitSize = parentContext.m_BoolBitSize;
        }

        protected MemberContext(MemberContext parentContext, ILine remanenceOwner)
            : this(parentContext, parentContext.InsideTypeKind)
        {
            if (remanenceOwner == null)
                throw new ArgumentNullException("remanenceOwner");
            
            if (remanenceOwner.IsSection)
                throw new ArgumentException("no section supported here: " + remanenceOwner, "remanenceOwner");
            // Reading the parent's InsideType may create the parent's type data; the raw remanence
            // field is copied rather than the translated getter value, and the context keeps the
            // parent's kind.
            m_InsideType = parentContext.InsideType;
            FixedRemanence = parentContext.m_FixedRemanence;
            RemanenceOwner = remanenceOwner;
        }



        /// <summary>
        /// Updates the fixed remanence.
        /// </summary>
        public void UpdateFixedRemanence()
        {
            IDeclaration decl = Declaration;

            // Function blocks and their sources take SetInIDB; any other root takes
            // RemanenceDefault when it is symbolic access only, else Classic.
            if (IsRootContext)
            {
                switch (decl.BlockTypeFamily)
                {
                    case BlockTypeFamily.Functionblock:
                    case BlockTypeFamily.FunctionblockSource:
                    this.FixedRemanence = ParameterArea.SetInIDB;
                    break;

                    default:
                    if (decl.SymbolicAccessOnly)
                    {
                        this.FixedRemanence = ParameterArea.RemanenceDefault;
                    }
                    else
                    {
                        this.FixedRemanence = ParameterArea.Classic;
                    }
                    break;
                }
            }
            else if (RemanenceOwner != null)
            {
                // A child with a remanence owner copies the parent's raw value.
                this.FixedRemanence = ParentContext.m_FixedRemanence;
            }
            else if (m_InsideTypeKind != TypeDataKind.ArrayElem && m_InsideTypeKind != TypeDataKind.StructMember)
            {
                // So does any child that is neither an array element nor a struct member, such as
                // a block call.
                this.FixedRemanence = ParentContext.m_FixedRemanence;
            }
            else if (m_InsideType.IsSymbolicAccessBlock)
            {
                // Array elements and struct members take their remanence from whether the type
                // they sit inside is a symbolic-access block.
                this.FixedRemanence = ParameterArea.RemanenceDefault;
            }
            else
            {
                this.FixedRemanence = ParameterArea.Classic;
            }

            // With byte bools supported, the cached size is cleared so the next read recomputes
            // it; otherwise it is kept.
            if (m_BoolBitSize != 0 && decl.Features.SupportsByteBool)
            {
                m_BoolBitSize = 0;
            }
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string txt = IsRootContext ? "root context=" : "context=";
            // Reading InsideType here can create type data for a root context.
            return txt + Declaration + "  inside=" + InsideType;
        }

        public static MemberContext Create(MemberContext parentContext, ILine remanenceOwner)
        {
            // A shadow parent yields a shadow child, so the shadow kind carries down the tree.
            MemberContextShadow mcs = parentContext as MemberContextShadow;
            if (mcs == null)
            {
                return new MemberContext(parentContext, remanenceOwner);
            }
            else
            {
                return new MemberContextShadow(mcs, remanenceOwner);
            }
        }

        public static MemberContext Create(MemberContext parentContext, XmlPartRoot externalRoot)
        {
            // An external root always yields a shadow context, whatever the parent is.
            return new MemberContextShadow(parentContext, externalRoot);
        }
    }
}
