using System.Collections.Generic;
using Siemens.Welrator.Safety.FPlugin.Types.UI.MddModifier.NamingConfiguration;

namespace Siemens.Welrator.Safety.FPlugin.MddModifier
{
    /// <summary>
    /// Represents one mdd file.
    /// </summary>
    public class MddFile
    {
        /// <summary>
        /// Gets or sets a value indicating whether it is the first or second mdd file.
        /// </summary>
        /// <value><c>true</c> for the file holding the second mdd data; otherwise, <c>false</c>.</value>
        public bool SecondMdd { get; set; }

        /// <summary>
        /// Gets a list of names of tests for which no request have to be made.
        /// </summary>
        /// <value>The list of names.</value>
        public IList<string> PermittedTests { get; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The file name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the package to be included in the generated c++ code.
        /// </summary>
        /// <value>The package.</value>
        public string Package { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether requests from all tests are permitted.
        /// </summary>
        /// <value><c>true</c> if requests from all tests are permitted; otherwise, <c>false</c>.</value>
        public bool AllTests { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MddFile"/> class.
        /// </summary>
        public MddFile()
        {
            // Starts empty, so no tests are permitted unless AllTests is set or names are added;
            // the list itself cannot be replaced.
            PermittedTests = new List<string>();
        }


    }
}
