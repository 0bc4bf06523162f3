using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Int.Ref.Annotation;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    /// <summary>
    /// Generate a convert instruction for GR6 conversion pair; Object type of the pair
    /// instance created defines which IL will be generated
    /// </summary>
    internal abstract class ConvertiblePair : IConvertiblePair
    {
        /// <summary>
        /// Derived constructors must assign this; the base class leaves it at the default enum
        /// value.
        /// </summary>
        protected PlusOperator m_Operator;                 // set by derived classes
        private readonly IConvertiblePairDependency m_Dependency;

        /// <summary>
        /// Initializing Constructor
        /// </summary>
        /// <param name="dependency">Converter dependency object which brings needed fabric object</param>
        /// <param name="srcType">The Source type of conversion</param>
        /// <param name="destType">The Destination type of conversion</param>
        public ConvertiblePair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
        {
            // The dependency supplies IdentInfo and IdentFactoryExtensions, so a null one would
            // fail on first use rather than here.
            if (dependency == null)
                throw new ArgumentNullException("dependency");
            SrcType  = srcType;
            DestType = destType;
            m_Dependency = dependency;
        }

        /// <summary>
        ///  Returns generated operator as PlusOperator; May be a complex operator.
        /// </summary>
        public PlusOperator Operator
        {
            get { return m_Operator; }
        }

        private TypeClass m_srctyp = TypeClass.Unknown;
        private TypeClass m_desttyp = TypeClass.Unknown;

        /// <summary>
        /// Returns the TypeClass for the source type for this conversion
        /// </summary>
        public TypeClass SrcType
        {
            get { return m_srctyp; }

            set { m_srctyp = value; }
        }

        /// <summary>
        /// Returns the TypeClass for the destination type of this conversion
        /// </summary>
        public TypeClass DestType
        {
            get { return m_desttyp; }

            set { m_desttyp = value; }
        }

        /// <summary>
        /// Reads the virtual CanFail, so a derived override also changes this property.
        /// </summary>
        public bool ConvertCanFail => CanFail();

        /// <summary>
        /// Only date and time pairs override this; all other pairs report unguarded.
        /// </summary>
        public virtual bool IsGuardedConvert => false;

        protected IIdentInfo IdentInfo
        {
            get { return m_Dependency.IdentInfo; }
        }

        protected IIdentFactoryExtensions IdentFactoryExtensions
        {
            get { return m_Dependency.IdentFactoryExtensions; }
        }

        protected void TraceConvertPair(string sClass)
        {
            TraceWriteLine(sClass);
        }

        /// <summary>
        /// Intentionally empty, so every TraceConvertPair call produces no output.
        /// </summary>
        protected void TraceWriteLine(string sClass)
        {
        }

        public abstract IPlusStatement Generate(IInstructionGenerator helper, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO);

        public virtual bool CanFail()
        {
            return false;
        }

        /// <summary>
        /// The default list holds exactly one statement; pairs that need an init step override
        /// this.
        /// </summary>
        public virtual List<IPlusStatement> GenerateList(IInstructionGenerator helper, IIdentManager identManager, IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO)
        {
            var statements = new List<IPlusStatement>(1);
            statements.Add(Generate(helper, srcIdent, dstIdent, genEN, genENO));
            return statements;
        }

        /// <summary>
        /// Generate a conversion for FLG languages and handle its EN and ENO.
        /// </summary>
        /// <param name="helper">Instruction generator used by this conversion.</param>
        /// <param name="identManager">manager that created the ident used by the generator.</param>
        /// <param name="fromTyp">Type of source operand.</param>
        /// <param name="toTyp">Type of destination operand.</param>
        /// <param name="convertConnection">For ElementId used in generation</param>
        /// <param name="srcIdent">Ident of the source operand.</param>
        /// <param name="dstIdent">Ident of the destination operand</param>
        /// <param name="genEN">EN flag for conversion</param>
        /// <param name="genENO">ENO flag for conversion</param>
        /// <param name="noPrecedingRLOToHandle">No span before</param>
        /// <returns>Corresponding plus statement.</returns>
        public virtual IPlusStatement GenerateForFlg(IImplicitConvertHelper helper, IIdentManager identManager, TypeClass fromTyp, TypeClass toTyp, DOL.DOLPrivate.FLDInterface.IFLDPartConnection convertConnection,
                                             IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO, bool noPrecedingRLOToHandle)
        {
            // The generator is tied to the element id of the connection, so the produced
            // statements are attributed to that connection.
            IInstructionGenerator gen = helper.CreateImplicitInstructionGenerator(convertConnection.GetLanguageElementId());
            IPlusStatement st = this.Generate(gen, srcIdent, dstIdent, genEN, genENO);

            // Handle EN
            HandleEN(genEN, st);

            // Handle ENO
            HandleENO(genENO, st);

            return st;
        }

        /// <summary>
        /// Handle EN Parameter
        /// EN value is returned from the input.
        /// </summary>
        /// <param name="genEN">EN Marker.</param>
        /// <param name="st">Statement to set cond value.</param>
        protected virtual void HandleEN(bool genEN, IPlusStatement st)
        {
            // Cond takes the EN flag unchanged, whether or not the conversion can fail.
            st.Cond = genEN; // Always set EN
        }

        /// <summary>
        /// Handle ENO
        /// If the conversion can fail, the ENO value is taken from the ENO marker.
        /// Otherwise it is set to false.
        /// </summary>
        /// <param name="genENO">ENO marker </param>
        /// <param name="st">Statement to set operator eno.</param>
        protected virtual void HandleENO(bool genENO, IPlusStatement st)
        {
            // ENO is only generated for conversions that can fail; a conversion that cannot fail
            // never needs an ENO output.
            if (CanFail())
            {
                st.Eno = genENO; // handle genENO
            }
            else
            {
                st.Eno = false;  // False if cannot fail
            }
        }

        /// <summary>
        /// Gets the type of a statement's operand at the specified index.
        /// </summary>
        /// <param name="st">The statement which contains the operand of interest.</param>
        /// <param name="index">Index of the operand of interest.</param>
        /// <returns>Type of operand at given index of given statement.</returns>
        protected static TypeClass GetTypeForOperandIndex(IPlusStatement st, int index)
        {
            // Assumes the operand at the index is an IOperand; any other operand gives a null
            // reference on the next line.
            var id = st.Operands[index].Operand as IOperand;	// cast to ident will work
            return id.Type.TypeClass;
        }
    }
}
