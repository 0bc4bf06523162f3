using Siemens.Automation.Basics.Collections.Generic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    /// <summary>
    /// One network description; Position is the key under which NetworksFromIFR stores it.
    /// </summary>
    internal class NetworkFromIFR
    {
        #region properties
        public Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage ProgrammingLanguage { get; set; }
        public string            Context             { get; set; }
        public Automation.DomainModel.Mnemonic Mnemonic { get; set; }
        public int               RefId               { get; set; }
        public int               Position            { get; set; }
        public string            Xml                 { get; set; }
        public string            DebugInfoXml        { get; set; }
        #endregion
    }

    internal class NetworksFromIFR
    {
        #region constructor
        /// <summary>
        /// Start values are inverted so the first added position sets both bounds; with no networks
        /// MinPosition stays greater than MaxPosition.
        /// </summary>
        public NetworksFromIFR()
        {
            Networks = new PEDictionary<int, NetworkFromIFR>();
            MinPosition = int.MaxValue;
            MaxPosition = int.MinValue;
        }
        #endregion

        #region properties
        /// <summary>
        /// The network from the ifr, which is found at the given network.
        /// </summary>
        /// <remarks>
        /// the key is the position
        /// </remarks>
        private PEDictionary<int, NetworkFromIFR> Networks { get; }

        /// <summary>
        /// The minimum of all positions, which are used in the dictionary X{Networks}
        /// </summary>
        public int MinPosition { get; private set; }

        /// <summary>
        /// The maximum of all positions, which are used in the dictionary X{Networks}
        /// </summary>
        public int MaxPosition { get; private set; }

        #endregion

        #region Methods
        #region public
        /// <summary>
        /// Adds a given network from ifr description to the temporary dictionary
        /// </summary>
        /// <param name="networkFromIFR">network description from ifr, could be FBD, STL or ASTL network</param>
        public void AddNetworkFromIFR(NetworkFromIFR networkFromIFR)
        {
            if (networkFromIFR == null)
            {
                throw new ArgumentNullException("networkFromIFR");
            }
            // Position is already an int, so the conversion leaves the value unchanged.
            int position = Convert.ToInt32(networkFromIFR.Position);
            // Add runs before the bounds update, so a duplicate position that makes Add throw
            // leaves MinPosition and MaxPosition untouched.
            Networks.Add(position, networkFromIFR);
            // Example: adding positions 3 then 1 gives MinPosition 1 and MaxPosition 3; positions
            // between them need not be present.
            if (MinPosition > position)
            {
                MinPosition = position;
            }
            if (MaxPosition < position)
            {
                MaxPosition = position;
            }
        }

        /// <summary>
        /// try to find a network from ifr to a given network stream, which points to the network
        /// </summary>
        /// <param name="compileUnitPosition">network from networkstream, it points to the network specific position</param>
        /// <param name="networkFromIFR">the network from ifr, if it exists at the current position</param>
        /// <returns>true, if a network was found, otherwise false</returns>
        public bool TryGetNetwork(int compileUnitPosition, out NetworkFromIFR networkFromIFR)
        {
            // Returns false and a default value when no network is stored at that position.
            return Networks.TryGetValue(compileUnitPosition, out networkFromIFR);
        }

        /// <summary>
        /// tries to find a network from ifr to a given network stream, which points to the network
        /// </summary>
        /// <param name="compileUnitPosition">network from networkstream, it points to the network specific position</param>
        /// <returns>true, if a network was found, otherwise false</returns>
        public bool ContainsNetwork(int compileUnitPosition)
        {
            return Networks.ContainsKey(compileUnitPosition);
        }
        #endregion
        #endregion
    }
}
