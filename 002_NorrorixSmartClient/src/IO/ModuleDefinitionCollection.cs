using System.Collections.Generic;
using System.Xml.Serialization;

namespace Norrorix.SmartClient.IO
{
    /// <summary>
    /// Represents a collection of modules defined in a configfile
    /// </summary>
    [XmlRoot("Modules")]
    public class ModuleDefinitionCollection : List<ModuleDefinition>
    {

    }
}
