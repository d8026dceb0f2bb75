using System.Xml.Serialization;

namespace Norrorix.SmartClient.IO
{
    /// <summary>
    /// Represents the module definition
    /// </summary>
    [XmlType("Module")]
    public class ModuleDefinition
    {
        /// <summary>
        /// Gets and sets the module name
        /// </summary>
        public string ModuleName
        {
            // ModuleLoader uses this name only in its error message for a module without a file
            // path.
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the filepath to the module
        /// </summary>
        public string FilePath
        {
            // Required. It may be relative, because the loader resolves it through the
            // application.
            get;
            set;
        }
    }
}
