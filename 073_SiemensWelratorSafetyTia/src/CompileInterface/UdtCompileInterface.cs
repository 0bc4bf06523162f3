/*
 * Editable compile interface for a UDT: the base works on the UDT's type interface, and the UDT
 * itself stays available through Udt.
 */
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    class UdtCompileInterface : EditableCompileInterfaceBase, IUdtCompileInterface
    {
        #region Construction
        public UdtCompileInterface(ICompileInterfaceMemberCreatorInternal memberCreator, IUdt udt, IPlainCodedVariableConventions codedVariableConventions)
            : base(memberCreator, udt.TypeInterface, codedVariableConventions)
        {
            Udt = udt;
        }
        #endregion

        #region Properties

        /// <inheritdoc />
        public IUdt Udt { get; }
        #endregion
    }
}
