/*
 * Changes a persisted B signature in two separate steps: its integer value and its local constant
 * name.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal interface IPersistedBSignatureChange
    {
        void ChangeBSignatureValue(int value);

        void ChangeLocalConstantName(string localConstantName);
    }
}
