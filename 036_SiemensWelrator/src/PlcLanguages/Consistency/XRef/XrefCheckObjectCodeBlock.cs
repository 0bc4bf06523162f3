/*
 * Extends the single-object check to a code block. The constructor resolves the core object to its
 * business-logic block, and GetXRefOwners returns the base owner followed by one owner per compile
 * unit, in compile unit order. Because the caller checks every non-proxy owner and keys owned
 * networks by NetId, each compile unit owner brings its network's locations into the comparison.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    internal class XRefCheckObjectCodeBlock : XRefCheckObjectBIS, IXRefCheckObject
    {
        private readonly IBlock m_BlockObject;
        private readonly IWorkingContext m_WorkingContext;

        public override IEnumerable<IXRefOwner> GetXRefOwners()
        {
            IEnumerable<IXRefOwner> xRefOwners = base.GetXRefOwners();

            var cuOwners = new List<IXRefOwner>();
            for (int index = 0; index < this.m_BlockObject.CompileUnits.Count; ++index)
            {
                IXRefOwner xRefOwner = XRefOwnerFactory.CreateForCompileUnit(this.m_BlockObject.CompileUnits[index], m_WorkingContext);
                // Null factory results are dropped, so the sequence can hold fewer owners than the
                // compile unit count plus one.
                if (xRefOwner != null)
                {
                    cuOwners.Add(xRefOwner);
                }
            }
            xRefOwners = xRefOwners.Concat(cuOwners.ToArray());

            return xRefOwners;
        }

        internal XRefCheckObjectCodeBlock(ICoreObject coreObject, IWorkingContext workingContext)
            : base(coreObject, workingContext)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            this.m_BlockObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IBlock;
            // Construction fails when the object has no IBlock, so m_BlockObject is never null
            // afterwards.
            if (this.m_BlockObject == null)
            {
                throw new ArgumentException("Given coreObject is no IBlock", "coreObject");
            }
            m_WorkingContext = workingContext;
        }
    }
}
