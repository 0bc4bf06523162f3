/*
 * Copies an expression's ConstantValue and BRIVOBEX_UID into an ExpressionDataEOM and wraps it in
 * a new IdentDataEOM. The IExpression overload only forwards to the raw-value overload.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

    /// <summary>
    /// Builds ident data for an expression from its constant value and BRIVOBEX_UID.
    /// </summary>
    internal class FactoryForExpressionDataEOM : FactoryForDataEOMBase
    {
        #region Construction

        public FactoryForExpressionDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
          : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        #endregion

        /// <summary>
        /// Both values may be null. The ExpressionDataEOM goes into the last constructor argument
        /// and every other data argument is null.
        /// </summary>
        public bool TryCreateExpressionData(int? constantValue, int? brivoBex_UID, out IIdentDataEOM expression)
        {
            var expressionDataEOM = new ExpressionDataEOM()
            {
                ConstantValue=constantValue,
                BRIVOBEX_UID=brivoBex_UID
            };

            expression = new IdentDataEOM(FactoryForIdentDataEOM, null, null, null, null, null, null, null, null, null, null, expressionDataEOM);
            return expression!=null;
        }

        public bool TryCreateExpressionData(IExpression expression, out IIdentDataEOM identData)
        {
            // Throws ArgumentNullException for a null expression before reading its properties.
            if (expression==null)
                throw new ArgumentNullException(nameof(expression));

            return TryCreateExpressionData(expression.ConstantValue, expression.BRIVOBEX_UID, out identData);
        }
    }
}
