using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton synchronizer class 
    /// </summary>
    internal class ExpressionBlSynchronizer_V15 : OperandBlSynchronizer_V15
    {
        static public readonly ExpressionBlSynchronizer_V15 Instance = new ExpressionBlSynchronizer_V15();

        #region consturction

        /// <summary>
        /// constructor
        /// </summary>
        protected ExpressionBlSynchronizer_V15()
        {
        }

        #endregion

        #region IBlSynchronizer Member

        /// <summary>
        /// determine change between to this ExpressionBL instances see: <see cref="IBlSynchronizer" />
        /// </summary>
        /// <param name="newIdent">contains current ident instance data, values in oldIdentStorableIdentParts gets updated with this values<br>can be one of <see cref="Expression" /></br></param>
        /// <param name="oldIdent">contains previously ident instance data, values in this gets updated with values from this newIdentPart<br>can be one of <see cref="Expression" /></br></param>
        /// <returns>changes between XmlStorableIdentParts</returns>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // Operand level changes come from the base; the expression attributes below are added
            // to the same set.
            IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            // Unlike the other synchronizers, values are read through IExpression rather than the
            // private ident data, so both idents must implement IExpression or the cast throws.
            IExpression newExpression = (IExpression)newIdent;
            IExpression oldExpression = (IExpression)oldIdent;

            // ConstantValue is compared with != so a change from null to a number or back also
            // counts as a change.
            if (oldExpression.ConstantValue != newExpression.ConstantValue)
                identAttributes.SetDirty(ExpressionAttributes.ConstantValue);

            // The BRIVOBEX_UID is compared separately so each difference sets its own flag.
            if (oldExpression.BRIVOBEX_UID != newExpression.BRIVOBEX_UID)
                identAttributes.SetDirty(ExpressionAttributes.BRIVOBEX_UID);

            return identAttributes;
        }

        #endregion

    }
}
