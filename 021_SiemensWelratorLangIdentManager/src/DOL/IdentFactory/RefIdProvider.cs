using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory {

    abstract class RefIdProvider : IRefIdProvider {
        public abstract int GetNewRefId ();

        protected Predicate<int> IdentExists {
            get;  
        }

        /// <summary>
        /// This starts as true and is set to false once the counter has wrapped. From then on,
        /// every request scans for a free id.
        /// </summary>
        protected bool NoOverflow
        {
            get;
            set;
        }

        public int ActRefId 
        {
            get; 
            set;
        }


        protected RefIdProvider (Predicate<int> identExists) 
        {
            if (identExists == null) {
                throw new ArgumentNullException("identExists");    
            }
            IdentExists = identExists;            
            // Because counting starts at 0, the first id returned is 1 or -1, and 0 is never
            // handed out.
            ActRefId = 0;
            NoOverflow = true;
        }
        

        /// <summary>
        /// Persistent idents get positive ids and temporary idents get negative ids, so the two
        /// ranges stay disjoint.
        /// </summary>
        internal static RefIdProvider ForPersistentIdents (Predicate<int> identExists)
        {
            return new RefIdProviderPositive(identExists);
        }

        internal static RefIdProvider ForTemporaryIdents (Predicate<int> identExists)
        {
            return new RefIdProviderNegative(identExists);
        }
    }

    sealed class RefIdProviderNegative : RefIdProvider {                
        public RefIdProviderNegative (Predicate<int> identExists)
            : base (identExists)
        {}

        public override int GetNewRefId () 
        {
            // standard case: decrease by one until we overflow
            if (ActRefId > int.MinValue && NoOverflow) {
                // While no wrap has happened, ids are issued sequentially without checking
                // IdentExists. They are unique only because this counter is the sole source of ids
                // in the range.
                ActRefId--;
                return ActRefId;
            }

            // overflow case: start at the overflow position and count down
            // until we get a start with no overflow. 
            // If all start positions (actRefId) were overflows without finding a free refId 
            // in between then no refId can be found (these are 2^32/2+1 = 2147483649 repeats)
            for (int attemps = 0; attemps <= 1; attemps++) {
                // At int.MinValue the search restarts from -1, and later calls scan onward from
                // the last id issued. int.MinValue itself is never returned from the scan.
                if (ActRefId == int.MinValue) {
                    NoOverflow = false;
                    ActRefId = -1;                    
                }

                // Each step calls IdentExists, so this scan can cost up to about 2^31 lookups.
                for (int acc = ActRefId; acc > int.MinValue; acc--) {
                    if (!IdentExists(acc)) {
                        ActRefId = acc;
                        return ActRefId;
                    }
                }
            }

            // throw exception if no refId could be created
            throw new NotSupportedException("Maximum of temp RefID counter reached.");        
        }
    }


    sealed class RefIdProviderPositive : RefIdProvider {
        public RefIdProviderPositive (Predicate<int> identExists)
            : base (identExists)
        {}

        public override int GetNewRefId () 
        {
            // standard case: increase by one until we overflow
            if (ActRefId < int.MaxValue && NoOverflow) {
                // Incrementing from int.MaxValue - 1 returns int.MaxValue. The next call then
                // enters the wrap branch.
                ActRefId++;
                return ActRefId;
            }

            // overflow case: start at the overflow position and count up
            // until we get a start with no overflow. 
            // If all start positions (actRefId) were overflows without finding a free refId 
            // in between then no refId can be found (these are 2^32/2+1 = 2147483649 repeats)
            for (int attemps = 0; attemps <= 1; attemps++) {
                // At int.MaxValue the search restarts from 1, and later calls scan upward from the
                // last id issued. int.MaxValue itself is never returned from the scan.
                if (ActRefId == int.MaxValue) {
                    NoOverflow = false;
                    ActRefId = 1;                    
                }
                
                // Each step calls IdentExists, so this scan can cost up to about 2^31 lookups.
                for (int acc = ActRefId; acc < int.MaxValue; acc++) {
                    if (!IdentExists(acc)) {
                        ActRefId = acc;
                        return ActRefId;
                    }
                }
            }

            // throw exception if no refId could be created
            throw new NotSupportedException("Maximum of RefID counter reached.");        
        }
    }
}
