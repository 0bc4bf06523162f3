/*
 * Supplies the create-type behaviour for code block instances. For ST blocks, the type name is the
 * last dot-separated segment of the core object's Name. Blocks in other languages take their name
 * from the base class. The version creator and the type creator are new code-block-specific
 * objects on every call.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    [SuppressMessage("Copyright", "PC001:FileHeaderCopyrightCheck", Justification = "Copyright on counterpart.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
        Justification = "Resolve me")]
    public class CodeBlockCreateTypeSupport : CreateTypeSupportBase
    {
        public CodeBlockCreateTypeSupport(IInstanceObject codeBlockInstanceLogicObject) : base(codeBlockInstanceLogicObject)
        {
        }

        [SuppressMessage(
            "Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0", Justification = "Will always be valid")]
        public override string GetName()
        {
            // Both languages are cast to int because they belong to different enum types, so the
            // match is by numeric value.
            if ((int)InstanceObject.CoreObject.GetBlockBL().Language == (int)BlockLanguage.ST)
            {
                string fqn = InstanceObject.CoreObject.GetAttributeSet<
                        ICoreAttributes>().Name;

                // IECPL codeblock library types don't have an AdditionalName
                string name = fqn.Split('.').Last();

                // For example, the Name "Lib.Motor.Start" gives "Start", and a Name without a dot
                // is returned unchanged.
                return name;
            }

            return base.GetName();
        }

        public override IVersionCreator GetVersionCreator()
        {
            // A new creator is built on each call, and none is shared.
            return new CodeBlockVersionCreator();
        }

        public override ITypeCreator GetTypeCreator()
        {
            return new CodeBlockTypeCreator();
        }
    }
}
