using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Xml.Serialization;
using VisualStudioHost;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// Class libraries installed where the loader looks for them: a description (.msl) with its
    /// strong-named assembly beside it, in a folder per version that the product's
    /// Components\ClassLibraries\v4.5 key lists. A licensed library's assembly holds one licensed
    /// type; each library has a web control registered under the tag prefix "ni".
    /// </summary>
    internal static class InstalledClassLibraries
    {
        private static readonly StrongNameKeyPair Key = new StrongNameKeyPair(new RSACryptoServiceProvider(1024).ExportCspBlob(true));

        /// <summary>
        /// Installs a library on the host's machine and returns its assembly's path.
        /// </summary>
        public static string Add(string name, string version, bool licensed, params string[] dependencies)
        {
            string directory = Path.Combine(Machine.Folder, "Libraries", version);
            Directory.CreateDirectory(directory);
            Machine.InstallClassLibraries(directory);

            AssemblyName assemblyName = new AssemblyName(name) { Version = new Version(version), KeyPair = Key };
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, directory);
            assembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyFileVersionAttribute).GetConstructor(new[] { typeof(string) }), new object[] { version }));
            assembly.DefineVersionInfoResource();
            TypeBuilder type = assembly.DefineDynamicModule(name, name + ".dll").DefineType(name + ".Control", TypeAttributes.Public);
            if (licensed)
            {
                type.SetCustomAttribute(new CustomAttributeBuilder(typeof(LicenseProviderAttribute).GetConstructor(new[] { typeof(Type) }), new object[] { typeof(LicFileLicenseProvider) }));
            }
            type.CreateType();
            assembly.Save(name + ".dll");

            DotNETComponent component = new DotNETComponent { Name = name, Title = name, Description = name, Licensed = licensed, Visible = true, Control = new DotNETComponent.AspControl { TagPrefix = "ni" } };
            component.Namespaces.Add(name);
            foreach (string dependency in dependencies)
            {
                component.Dependencies.Add(new AssemblyFile(dependency));
            }
            using (FileStream file = File.Create(Path.Combine(directory, name + ".msl")))
            {
                new XmlSerializer(typeof(DotNETComponent)).Serialize(file, component);
            }
            return Path.Combine(directory, name + ".dll");
        }
    }
}
