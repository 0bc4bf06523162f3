using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// A signature of an F-module or F-block: an FSignature object, named by its core name (as the classic module data
    /// info names it on creation), its values in the FSignature attribute set.
    /// </summary>
    internal class FModuleSignature : FailsafeObjectBase, IFModuleSignature
    {
        public FModuleSignature(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
            : base(coreObject, failsafeObjectFactory)
        {
        }

        private IFSignature SignatureAttributeSet => CoreObject.GetAttributeSet<IFSignature>();

        public string SignatureName => Name;

        public int SignatureValue
        {
            get
            {
                CheckForIsValid();
                return SignatureAttributeSet.Value;
            }
            set
            {
                CheckForIsValid();
                SignatureAttributeSet.Value = value;
                OnNotifyPropertyChanged(nameof(SignatureValue));
            }
        }

        public string ValueString
        {
            get
            {
                CheckForIsValid();
                return SignatureAttributeSet.ValueString;
            }
            set
            {
                CheckForIsValid();
                SignatureAttributeSet.ValueString = value;
                OnNotifyPropertyChanged(nameof(ValueString));
            }
        }

        public string ValueStringCoded
        {
            get
            {
                CheckForIsValid();
                return SignatureAttributeSet.ValueStringCoded;
            }
        }
    }
}
