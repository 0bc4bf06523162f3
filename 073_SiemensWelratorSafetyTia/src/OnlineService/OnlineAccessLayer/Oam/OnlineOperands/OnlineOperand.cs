using System.Collections.Generic;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Base of the operands read from a block of the F-CPU: a derived class lists the operands in
    /// OperandDefinitions; the values read stand in Results in the same order, and PurifyResults
    /// turns them into the operand's value.
    /// </summary>
    public abstract class OnlineOperand<T1, T2>
    {
        protected OnlineOperand(ISPS7Connection sps7Connection)
        {
            Connection = sps7Connection;
        }

        protected ISPS7Connection Connection { get; }

        protected IList<OperandDefinition> OperandDefinitions { get; } = new List<OperandDefinition>();

        protected IList<object> Results { get; } = new List<object>();

        protected abstract T1 PurifyResults();
    }
}
