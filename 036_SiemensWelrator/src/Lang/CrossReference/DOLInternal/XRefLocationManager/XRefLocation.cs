using System;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Xml wrapper for cross reference locations.
    /// </summary>
    public struct XRefLocation
    {
        /// <summary>
        /// Gets or sets the cross reference location kind of access.
        /// </summary>
        public XRefAccessKind AccessKind
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the line number in the 'AWL' view.
        /// </summary>
        public int LineNo
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the Name of the crossreferenced object, or the Tag name
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets network id of the location. Only valid for network-based programming languages.
        /// </summary>
        public int NetID
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the id of the operation in case there are multiple operations on the same operand.
        /// </summary>
        public int OperationID
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the cross reference location unique identifier
        /// </summary>
        public int UID
        {
            get; set;
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the location is hidden.
        /// </summary>
        public bool XRefHidden
        {
            get; set;
        }

        #region ctor
        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        /// <param name="accessKind">Access type to operand.</param>
        /// <param name="lineNo">Line number of given location.</param>
        /// <param name="name">Called objectr name or tag name.</param>
        /// <param name="netId">Operation occurence id.</param>
        /// <param name="operationId">Id of given command.</param>
        /// <param name="uId">Unique id of operand.</param>
        /// <param name="xRefHidden">Flaging field, reference visible in user comment.</param>
        public XRefLocation(
                            XRefAccessKind accessKind,
                            int lineNo,
                            string name,
                            int netId,
                            int operationId,
                            int uId,
                            bool xRefHidden)
        {
            AccessKind = accessKind;
            LineNo = lineNo;
            // Only this constructor normalizes the name. The CrossRefLocation conversion copies
            // Name unchanged, so the two paths can give different Name values for the same input.
            Name = NormalizationHelper.Normalize(name);
            NetID = netId;
            OperationID = operationId;
            UID = uId;
            XRefHidden = xRefHidden;
        }

        #endregion
        #region publics

        /// <summary>
        /// Gets the string representation of the current structure.
        /// </summary>
        /// <returns>String representation of 'XRefLocation'.</returns>
        public override string ToString()
        {
            return string.Format(
                "NetID = [{0}]; UID = [{1}]; AccessKind = [{2}]; LineNo = [{3}]; Name = [{4}]; OperationId = [{5}]; XRefHidden = [{6}]",
                this.NetID,
                this.UID,
                this.AccessKind.ToString(),
                this.LineNo,
                this.Name,
                this.OperationID,
                this.XRefHidden);
        }
        #endregion
        #region internals

        /// <summary>
        /// Creates instance of 'XRefLocation' from a 'CrossRefLocation'.
        /// </summary>
        /// <param name="location">Object to copy values from.</param>
        private XRefLocation(CrossRefLocation location)
            : this()
        {
            // The location keeps the access kind's stored number.
            this.AccessKind = (XRefAccessKind)location.AccessKind;
            this.LineNo = location.LineNo;
            this.Name = location.Name;
            this.NetID = location.NetId;
            this.OperationID = location.OperationId;
            this.UID = location.UId;
            this.XRefHidden = location.Hidden;
        }
        #endregion
        #region Equal & compare members...

        /// <summary>
        /// Gets the hash function.
        /// </summary>
        /// <returns> A hash code for the current 'System.Object'.</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 0;

                // 397 is the multiplier used at each step. The fields are mixed in a fixed order,
                // so this sequence must stay in step with Equals.
                hash = (hash * 397) ^ AccessKind.GetHashCode();
                hash = (hash * 397) ^ LineNo.GetHashCode();
                // A null or empty Name leaves the hash unchanged, so both hash alike. This matches
                // Equals, which treats null and empty as equal.
                if (!string.IsNullOrEmpty(Name))
                {
                    hash = (hash * 397) ^ Name.GetHashCode();
                }
                hash = (hash * 397) ^ NetID.GetHashCode();
                hash = (hash * 397) ^ OperationID.GetHashCode();
                hash = (hash * 397) ^ UID.GetHashCode();
                hash = (hash * 397) ^ XRefHidden.GetHashCode();

                return hash;
            }
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to 'this'.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>'True' if the specified System.Object is equal to the current
        /// System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // On a struct, obj cannot be a subtype. This check rejects boxed values of any other
            // type.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            XRefLocation that = (XRefLocation)obj;

            return this.NetID == that.NetID
                && this.UID == that.UID
                && this.LineNo == that.LineNo
                && this.OperationID == that.OperationID
                && this.XRefHidden == that.XRefHidden
                && this.AccessKind == that.AccessKind
                && ((string.IsNullOrEmpty(this.Name) && string.IsNullOrEmpty(that.Name)) || this.Name == that.Name);
        }

        /// <summary>
        /// Equality test for two locations.
        /// </summary>
        /// <param name="xRef1">First cross reference location.</param>
        /// <param name="xRef2">Second cross reference location.</param>
        /// <returns>True if they are same.</returns>
        public static bool operator ==(XRefLocation xRef1, XRefLocation xRef2)
        {
            return xRef1.Equals(xRef2);
        }

        /// <summary>
        /// Inequality test for two locations.
        /// </summary>
        /// <param name="xRef1">First cross reference location.</param>
        /// <param name="xRef2">Second cross reference location.</param>
        /// <returns>True if they are different.</returns>
        public static bool operator !=(XRefLocation xRef1, XRefLocation xRef2)
        {
            return !xRef1.Equals(xRef2);
        }

        /// <summary>
        /// Implicit conversion to CrossreLocation.
        /// </summary>
        /// <param name="location">The XML wrapper.</param>
        /// <returns>The DOL object specified by the location.</returns>
        public static implicit operator CrossRefLocation(XRefLocation location)
        {
            // The name goes to CrossRefLocation unchanged. There is no extra normalization on this
            // path.
            return new CrossRefLocation(
                    (CrossRefAccessKind)location.AccessKind,
                    location.LineNo,
                    location.Name,
                    location.NetID,
                    location.OperationID,
                    location.UID,
                    location.XRefHidden);
        }

        /// <summary>
        /// Implicit conversion to XRef location.
        /// </summary>
        /// <param name="location">The DOL object specified by the location.</param>
        /// <returns>The XML wrapper.</returns>
        public static implicit operator XRefLocation(CrossRefLocation location)
        {
            return new XRefLocation(location);
        }
        #endregion
    }
}
