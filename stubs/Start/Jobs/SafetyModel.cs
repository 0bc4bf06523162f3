// Jobs of the safety model's data classes (part 065): an object of the model is created, one of its
// attribute sets is written and read back through a new set over the same object, as the safety code
// does with GetAttributeSet.
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Model;

namespace Start.Jobs
{
    static class SafetyModel
    {
        [Job("safety-model", "SET NAME=VALUE... - writes attributes of the attribute set SET (e.g. IFBlockInfo) of a new online F info object and prints them read back; arrays take VALUE;VALUE, structures FIELD,FIELD")]
        static string Model(string[] args)
        {
            Type set = typeof(IFBlockInfo).Assembly.GetType("Siemens.Welrator.Safety.Model." + args[0], true);
            ICoreObject coreObject = OnlineFailsafeInfo.CreateInstance(new CoreContext());
            return ModelValues.SetAndReadBack(set, coreObject.GetAttributeSet(set), () => coreObject.GetAttributeSet(set), args.Skip(1));
        }
    }
}
