/*
 * Sets or clears one flag bit in a module's BrowsingParameters attribute and leaves every other
 * bit as it was read. Both methods read the current long value, passing 0L as the default. They
 * change only the single bit 0x2000000000L (bit 37) and write the whole value back. Set and Unset
 * can therefore be repeated or called in any order without touching the rest of the attribute.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common
{
   internal sealed class SharedAssignmentBrowsingParameterSetter : ISharedAssignmentBrowsingParameterSetter
   {
      public void Set( ICoreObject module )
      {
         if( module == null ) throw new ArgumentNullException( nameof( module ) );

         var assignment = ( long )0;
         CoreAttributeAccess.GetAttributeFast( module, "BrowsingParameters", typeof( IBrowsingAttributes ),
            out assignment, 0L, true );
         // OR turns on only this bit, so calling Set twice gives the same stored value.
         assignment |= 0x2000000000L;
         CoreAttributeAccess.SetAttribute( module, "BrowsingParameters", typeof( IBrowsingAttributes ).FullName,
            assignment );
      }

      public void Unset( ICoreObject module )
      {
         if( module == null ) throw new ArgumentNullException( nameof( module ) );

         var assignment = ( long )0;
         CoreAttributeAccess.GetAttributeFast( module, "BrowsingParameters", typeof( IBrowsingAttributes ),
            out assignment, 0L, true );
         // ~ inverts the mask, so the AND clears only this bit; clearing a bit that is already
         // clear leaves the value unchanged.
         assignment &= ~0x2000000000L;
         CoreAttributeAccess.SetAttribute( module, "BrowsingParameters", typeof( IBrowsingAttributes ).FullName,
            assignment );
      }
   }
}
