/*
 * Declares a disposable registration tied to one plain source block, exposed through
 * PlainSourceBlock.
 */
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;


namespace Siemens.Welrator.Safety.Core.UserKnowHowProtection
{
    internal interface IBlockModificationChangeRegistration : IDisposable
    {
        IFPlainSourceBlock PlainSourceBlock { get; }
    }
}
