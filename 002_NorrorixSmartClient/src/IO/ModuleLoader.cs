/*
 * Reads an XML list of module definitions from a config file, then loads each listed assembly from
 * its resolved path and hands it to the application with RegisterAssembly. AutoLoadModules does
 * not read a file: it registers assemblies already loaded in the current AppDomain whose full name
 * starts with any of the given prefixes. Both methods are static, and the private constructor
 * prevents instances.
 */
using System;
using System.Linq;
using System.IO;
using Norrorix.SmartClient.Interfaces;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Norrorix.SmartClient.IO
{
    public sealed class ModuleLoader
    {
        /// <summary>
        /// Private so the type is used only through its static methods.
        /// </summary>
        private ModuleLoader()
        {

        }

        public static void LoadModules(ISmartClientApplication application, string configFilePath)
        {
            #region Parameter Validation

            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (String.IsNullOrEmpty(configFilePath))
            {
                throw new ArgumentNullException("configFilePath");
            }

            #endregion

            ModuleDefinitionCollection definitionList = null;

            // FileMode.Open throws if the resolved config file does not exist. The file is only read,
            // and other readers may hold it open.
            using (FileStream fs = File.Open(application.ResolveRelativePath(configFilePath), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The XmlRoot on the collection and the XmlType on its item type make the expected
                // document a Modules root holding Module elements.
                XmlSerializer serializer = new XmlSerializer(typeof(ModuleDefinitionCollection));

                XmlReaderSettings settings = new XmlReaderSettings();
                // With DTDs prohibited and no resolver, a DOCTYPE in the config makes the reader
                // throw, and no external entity is fetched.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;

                using (XmlReader reader = XmlReader.Create(fs, settings))
                {
                    // Deserialize throws InvalidOperationException when the XML does not match the
                    // expected Modules layout.
                    definitionList = serializer.Deserialize(reader) as ModuleDefinitionCollection;
                }
            }

            // Modules load in file order. An entry without a path throws here, and any assemblies
            // loaded before it stay registered.
            foreach (ModuleDefinition def in definitionList)
            {
                if (String.IsNullOrEmpty(def.FilePath))
                {
                    throw new InvalidOperationException("Module [" + def.ModuleName + "] does not have a filepath specified");
                }

                String resolvedAssemblyPath = application.ResolveRelativePath(def.FilePath);
                // LoadFile loads from exactly the resolved path, so the path stored in the config
                // is first made absolute by the application.
                Assembly assembly = Assembly.LoadFile(resolvedAssemblyPath);
              
                application.RegisterAssembly(assembly);
            }
        }

        public static void AutoLoadModules(ISmartClientApplication application, String[] startsWith)
        {
            #region Parameter Validation

            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (startsWith == null)
            {
                throw new ArgumentNullException("startsWith");
            }

            #endregion

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // The match is a case-insensitive prefix test on the full display name, so the
                // prefix "norrorix" matches "Norrorix.SmartClient, ...". An empty array registers
                // nothing, and an empty-string prefix matches every assembly.
                if (startsWith.Any(sw => assembly.FullName.StartsWith(sw, StringComparison.InvariantCultureIgnoreCase)))
                {
                    application.RegisterAssembly(assembly);
                }
            }
        }
    }
}
