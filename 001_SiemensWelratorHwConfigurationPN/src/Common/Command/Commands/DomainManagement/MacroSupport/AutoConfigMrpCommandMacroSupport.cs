/*
 * Supplies the two texts the domain management macro base writes around the item lines. The first
 * is the autoConfigMrpCommand declaration, written once when the common command parameter reports
 * that initialization is needed for this type. The second is a closing block that executes the
 * command only if CanExecute succeeds.
 */
using System.IO;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport
{
    /// <summary>
    /// Macrosupport for a AutoConfigMrp command
    /// </summary>
    internal class AutoConfigMrpCommandMacroSupport : DomainManagementCommandMacroSupportBase
    {
        public AutoConfigMrpCommandMacroSupport(StreamWriter streamWriter)
            : base(streamWriter)
        { }

        #region Internal stuff

        protected override string CreateMacroText
        {
            get
            {
                // The newline and tab produce three output lines: the if line, the indented
                // Execute call and the closing brace.
                const string command = "if(autoConfigMrpCommand.CanExecute()) {\n\tautoConfigMrpCommand.Execute();\n}";
                return command;
            }
        }

        protected override string InitCommandText
        {
            get
            {
                const string command = @"IAutoConfigMrpCommand autoConfigMrpCommand = m_CommonCommandFactory.CreateCommand<IAutoConfigMrpCommand>();";
                return command;
            }
        }
        #endregion
    }
}
