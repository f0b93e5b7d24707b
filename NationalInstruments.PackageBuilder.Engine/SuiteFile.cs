using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A package installer's suite file: the suite's name and description, whether the installer
    /// includes certificates, and one entry per product with the package it installs and how its
    /// check box starts (Preselect) and whether the user may change it (CheckBoxDisabled).
    /// </summary>
    internal static class SuiteFile
    {
        private const string SuiteElement = "Suite";
        private const string ProductElement = "Product";

        /// <summary>
        /// Writes the installer's suite file at path, naming the versions of the package files in
        /// the installer's repository (its index's stanzas).
        /// </summary>
        public static void Write(IPackageInstaller installer, string path, IEnumerable<string> repositoryStanzas)
        {
            var repository = repositoryStanzas.Select(RepositoryIndex.GetFields).ToList();
            new XDocument(
                new XElement(SuiteElement,
                    new XAttribute(nameof(MediaSuiteDefinition.Name), installer.Name ?? string.Empty),
                    new XAttribute(nameof(MediaSuiteDefinition.ShortDescription), installer.Description ?? string.Empty),
                    new XAttribute(nameof(IPackageInstaller.IncludeCertificates), installer.IncludeCertificates),
                    installer.Products.Select(product => CreateProductElement(product, repository)))).Save(path);
        }

        /// <summary>
        /// Reads the suite file at path.
        /// </summary>
        public static MediaSuiteDefinition Read(string path)
        {
            var suiteElement = XDocument.Load(path).Root;
            var suite = new MediaSuiteDefinition
            {
                Name = (string)suiteElement.Attribute(nameof(MediaSuiteDefinition.Name)),
                ShortDescription = (string)suiteElement.Attribute(nameof(MediaSuiteDefinition.ShortDescription))
            };
            suite.SuiteContents.AddRange(suiteElement.Elements(ProductElement).Select(productElement => new MediaProductDefinition
            {
                Name = (string)productElement.Attribute(nameof(MediaProductDefinition.Name)),
                ShortDescription = (string)productElement.Attribute(nameof(MediaProductDefinition.ShortDescription)),
                MajorVersion = (string)productElement.Attribute(nameof(MediaProductDefinition.MajorVersion)),
                PackageName = (string)productElement.Attribute(nameof(MediaProductDefinition.PackageName)),
                PackageVersion = (string)productElement.Attribute(nameof(MediaProductDefinition.PackageVersion)),
                Architecture = (string)productElement.Attribute(nameof(MediaProductDefinition.Architecture)),
                Section = (string)productElement.Attribute(nameof(MediaProductDefinition.Section))
            }));
            return suite;
        }

        private static XElement CreateProductElement(IProduct product, List<IReadOnlyDictionary<string, string>> repository)
        {
            // A product from another installer carries its own description and section; a product
            // built from a package takes its package's synopsis and section.
            var onDiskProduct = product as IOnDiskInstallerProduct;
            var package = (product as IPackageProduct)?.Package;
            var installerProduct = product as IPackageInstallerProduct;
            // A build leaves a package at its next version: its product names the version of the
            // package file the repository holds.
            var version = repository.Where(fields => package != null && Field(fields, "Package") == package.PackageName && Field(fields, "Architecture") == package.Architecture)
                .Select(fields => Field(fields, "Version")).FirstOrDefault() ?? product.PackageVersion;
            return new XElement(ProductElement,
                new XAttribute(nameof(MediaProductDefinition.Name), product.Name ?? string.Empty),
                new XAttribute(nameof(MediaProductDefinition.ShortDescription), (onDiskProduct != null ? onDiskProduct.ShortDescription : package?.Synopsis) ?? string.Empty),
                new XAttribute(nameof(MediaProductDefinition.MajorVersion), (version ?? string.Empty).Split('.')[0]),
                new XAttribute(nameof(MediaProductDefinition.PackageName), product.PackageName ?? string.Empty),
                new XAttribute(nameof(MediaProductDefinition.PackageVersion), version ?? string.Empty),
                new XAttribute(nameof(MediaProductDefinition.Architecture), product.Architecture ?? string.Empty),
                new XAttribute(nameof(MediaProductDefinition.Section), (onDiskProduct != null ? onDiskProduct.Section : package?.Section) ?? string.Empty),
                new XAttribute(nameof(IPackageInstallerProduct.Preselect), installerProduct?.Preselect ?? false),
                new XAttribute(nameof(IPackageInstallerProduct.CheckBoxDisabled), installerProduct?.CheckBoxDisabled ?? false));
        }

        private static string Field(IReadOnlyDictionary<string, string> fields, string name)
        {
            return fields.TryGetValue(name, out var value) ? value : null;
        }
    }
}
