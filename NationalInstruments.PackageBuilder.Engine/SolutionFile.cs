/*
 * Saves a solution as an XML document and loads such a document back into a given solution. Write
 * builds the whole tree at once, turning each model property named in the property-name arrays
 * into an attribute through reflection and type converters. ReadAsync reverses this with the same
 * arrays, so a name added to an array is both written and read. Loading runs in a fixed order:
 * options, inputs (discovered through the solution), distributions with their items, then package
 * relationships, then feeds. Relationships and products refer to packages by name, so they must
 * find those packages already created; names the file lacks are looked up among the installed
 * packages, which are asked for at most once per load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The solution file (.pbs): an XML document, PackageBuilderSolution with its FormatVersion,
    /// holding the inputs, the plugins' solution option values, the distributions (their
    /// properties as attributes; their items, relationships, custom executes and option values as
    /// children) and the feeds with their products. Distributions are referred to by name.
    /// </summary>
    internal class SolutionFile
    {
        /// <summary>
        /// Written into each saved file; on load a file with a greater version is refused, while an
        /// equal or lower version is read.
        /// </summary>
        public const int FormatVersion = 1;

        private const string RootName = "PackageBuilderSolution";

        /// <summary>
        /// Maps a distribution's element name to the interface that picks its factory on load; on
        /// save KindName uses the first entry whose interface the model implements.
        /// </summary>
        private static readonly Dictionary<string, Type> DistributionKinds = new Dictionary<string, Type>
        {
            { "Package", typeof(IPackage) },
            { "SourceDistribution", typeof(ISourceDistribution) }
        };

        /// <summary>
        /// Feed element names and the interfaces they stand for, used the same way as
        /// DistributionKinds.
        /// </summary>
        private static readonly Dictionary<string, Type> FeedKinds = new Dictionary<string, Type>
        {
            { "LocalFeed", typeof(ILocalFeed) },
            { "PackageInstaller", typeof(IPackageInstaller) },
            { "SystemLinkFeed", typeof(ISystemLinkFeed) }
        };

        /// <summary>
        /// Distributions are written and read with this list followed by PackageProperties; names a
        /// model's type lacks are skipped, so a source distribution simply passes over the package
        /// ones.
        /// </summary>
        private static readonly string[] DistributionProperties =
        {
            nameof(IDistribution.Name), nameof(IDistribution.DisplayName), nameof(IDistribution.Version), nameof(IDistribution.OutputDirectory)
        };

        /// <summary>
        /// Package properties kept as attributes; on load only those the model can set are read.
        /// </summary>
        private static readonly string[] PackageProperties =
        {
            nameof(IPackage.PackageName), nameof(IPackage.ProductName), nameof(IPackage.Architecture), nameof(IPackage.Section),
            nameof(IPackage.DisplayVersion), nameof(IPackage.AutoIncrementVersion), nameof(IPackage.MaintainerName),
            nameof(IPackage.MaintainerEmail), nameof(IPackage.Homepage), nameof(IPackage.ReadMeTextFile), nameof(IPackage.LicenseFile),
            nameof(IPackage.RequiresImmediateReboot), nameof(IPackage.Synopsis), nameof(IPackage.Description),
            nameof(IPackage.ReleaseNotes), nameof(IPackage.Runtime), nameof(IPackage.StoreProduct)
        };

        private static readonly string[] FileItemProperties =
        {
            nameof(IDistributionFileItem.ActiveXServer), nameof(IDistributionFileItem.CreateProgramItem),
            nameof(IDistributionFileItem.InstallToGac), nameof(IDistributionFileItem.ProcessDuringStaging)
        };

        /// <summary>
        /// Relation and VersionType are set after the relationship is made; PackageName, Constraint
        /// and Version are also written, but read back as arguments to the relationship factory.
        /// </summary>
        private static readonly string[] RelationshipProperties =
        {
            nameof(IPackageRelationship.Relation), nameof(IPackageRelationship.VersionType)
        };

        /// <summary>
        /// Custom execute settings kept as attributes; its Root is stored apart, as the logical
        /// name of a target root directory.
        /// </summary>
        private static readonly string[] CustomExecuteProperties =
        {
            nameof(ICustomExecute.Step), nameof(ICustomExecute.Schedule), nameof(ICustomExecute.ExeName), nameof(ICustomExecute.Arguments),
            nameof(ICustomExecute.Wait), nameof(ICustomExecute.IgnoreErrors), nameof(ICustomExecute.HideConsoleWindow)
        };

        /// <summary>
        /// Description and IncludeCertificates are looked up on every feed; a feed whose type lacks
        /// them skips them.
        /// </summary>
        private static readonly string[] FeedProperties =
        {
            nameof(IFeed.Name), nameof(IFeed.OutputDirectory), nameof(IPackageInstaller.Description), nameof(IPackageInstaller.IncludeCertificates)
        };

        /// <summary>
        /// One list for every kind of product; each product writes and reads only the names its own
        /// type has.
        /// </summary>
        private static readonly string[] ProductProperties =
        {
            nameof(IPackageProduct.IncludeNonRequiredRelations), nameof(IPackageInstallerProduct.Preselect), nameof(IPackageInstallerProduct.CheckBoxDisabled),
            nameof(IOnDiskInstallerProduct.Name), nameof(IOnDiskInstallerProduct.Section), nameof(IOnDiskInstallerProduct.ShortDescription),
            nameof(IOnDiskInstallerProduct.PackageName), nameof(IOnDiskInstallerProduct.PackageVersion), nameof(IOnDiskInstallerProduct.Architecture)
        };

        /// <summary>
        /// Keyed by the interface that Kind returns for an element; each factory builds a
        /// distribution from its name and the owning solution.
        /// </summary>
        private readonly IIndex<Type, Func<string, ISolution, IDistribution>> _distributionFactory;
        private readonly IIndex<Type, Func<string, ISolution, IFeed>> _feedFactory;
        /// <summary>
        /// Keyed by the feed's runtime type, so a package product is made to suit the feed it is
        /// added to.
        /// </summary>
        private readonly IIndex<Type, Func<IPackage, IProduct>> _productFactory;
        private readonly Func<string, IOnDiskInstallerProduct> _onDiskInstallerProductFactory;
        private readonly Func<ISourceItem, string, IDistributionFileItem> _fileItemFactory;
        private readonly Func<string, string, IDistributionDirectoryItem> _directoryItemFactory;
        private readonly Func<string, string, IDistributionShortcutItem> _shortcutItemFactory;
        private readonly PackageRelationship.Factory _relationshipFactory;
        private readonly ITargetRootDirectoryMapper _targetRootDirectoryMapper;
        /// <summary>
        /// Supplies the installed packages that relationships and products may name when the
        /// solution holds no package of that name.
        /// </summary>
        private readonly IPackageManagerWrapper<IPackage, IFeed> _packageManagerWrapper;

        public SolutionFile(
            IIndex<Type, Func<string, ISolution, IDistribution>> distributionFactory,
            IIndex<Type, Func<string, ISolution, IFeed>> feedFactory,
            IIndex<Type, Func<IPackage, IProduct>> productFactory,
            Func<string, IOnDiskInstallerProduct> onDiskInstallerProductFactory,
            Func<ISourceItem, string, IDistributionFileItem> fileItemFactory,
            Func<string, string, IDistributionDirectoryItem> directoryItemFactory,
            Func<string, string, IDistributionShortcutItem> shortcutItemFactory,
            PackageRelationship.Factory relationshipFactory,
            ITargetRootDirectoryMapper targetRootDirectoryMapper,
            IPackageManagerWrapper<IPackage, IFeed> packageManagerWrapper)
        {
            _distributionFactory = distributionFactory;
            _feedFactory = feedFactory;
            _productFactory = productFactory;
            _onDiskInstallerProductFactory = onDiskInstallerProductFactory;
            _fileItemFactory = fileItemFactory;
            _directoryItemFactory = directoryItemFactory;
            _shortcutItemFactory = shortcutItemFactory;
            _relationshipFactory = relationshipFactory;
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
            _packageManagerWrapper = packageManagerWrapper;
        }

        public void Write(ISolution solution, string path)
        {
            // The tree mirrors what the load expects: FormatVersion on the root, Inputs with each
            // input's path and flags, the solution's Options, then Distributions and Feeds in the
            // solution's order.
            var root = new XElement(
                RootName,
                new XAttribute(nameof(FormatVersion), FormatVersion),
                new XElement("Inputs", solution.InputSourceItems.Select(item => new XElement(
                    "Input",
                    new XAttribute("Path", item.AbsolutePath),
                    new XAttribute(nameof(ISourceItem.IsDirectory), item.IsDirectory),
                    new XAttribute(nameof(ISourceItem.IsDiscoverable), item.IsDiscoverable)))),
                WriteOptions(solution.PluginConfigurationOptions),
                new XElement("Distributions", solution.Distributions.Select(WriteDistribution)),
                new XElement("Feeds", solution.Feeds.Select(WriteFeed)));
            // The XElement constructors enumerate their content at once, so the file is only
            // written after the whole tree exists; an exception while building leaves any existing
            // file as it was.
            new XDocument(root).Save(path);
        }

        /// <summary>
        /// Fills solution from the file at path. A file that is missing, not a solution, or from a
        /// newer format fails with its message; items whose source file is missing are a warning.
        /// </summary>
        public async Task<SolutionLoadResult> ReadAsync(string path, ISolution solution, CancellationToken token)
        {
            // A missing file is returned as a failed result rather than thrown.
            if (!File.Exists(path))
            {
                return Failure(MessageMetadata.SolutionFileNotFound, path);
            }
            try
            {
                // A document that is not well-formed XML throws XmlException, which the catch
                // below reports as SolutionFileInvalid.
                var root = XDocument.Load(path).Root;
                // A wrong root name and a missing or non-integer FormatVersion both end here:
                // casting a missing attribute gives null, which TryParse rejects.
                if (root.Name != RootName || !int.TryParse((string)root.Attribute(nameof(FormatVersion)), NumberStyles.Integer, CultureInfo.InvariantCulture, out var version))
                {
                    throw new InvalidDataException($"the document is not a {RootName} with a {nameof(FormatVersion)}.");
                }
                // For example, a file with FormatVersion 2 is refused with its version and the
                // supported one, 1; the solution is not touched before this check.
                if (version > FormatVersion)
                {
                    return Failure(MessageMetadata.SolutionFileVersionNotSupported, path, version, FormatVersion);
                }
                // Filled while items are read, with the source paths of file items whose source
                // files are missing.
                var missingSources = new List<string>();
                await ReadAsync(root, solution, missingSources, token);
                // Missing sources do not fail the load; they become one warning listing each path
                // on its own line.
                return new SolutionLoadResult(true, warningMessage: missingSources.Any()
                    ? "The source files of these items are missing:" + string.Concat(missingSources.Select(source => Environment.NewLine + source))
                    : null);
            }
            catch (Exception exception) when (exception is XmlException || exception is InvalidDataException || exception is FormatException || exception is ArgumentNullException || exception is DetailedException)
            {
                // Only these exception kinds become SolutionFileInvalid; others propagate. Parts
                // of the solution may already be filled when one is thrown.
                return Failure(MessageMetadata.SolutionFileInvalid, path, exception.Message);
            }
        }

        /// <summary>
        /// Builds a failed result whose text is the message formatted with the arguments.
        /// </summary>
        private static SolutionLoadResult Failure(MessageMetadata messageMetadata, params object[] arguments)
        {
            return new SolutionLoadResult(false, messageMetadata.Message.FormatUserText(arguments));
        }

        private async Task ReadAsync(XElement root, ISolution solution, List<string> missingSources, CancellationToken token)
        {
            // Solution options come first; options the file does not name keep their current
            // values.
            ReadOptions(root.Element("Options"), solution.PluginConfigurationOptions);

            var inputs = root.Elements("Inputs").Elements("Input").ToList();
            // Files, and directories marked discoverable, go to discovery; a directory with
            // IsDiscoverable false does not. Casting a missing IsDirectory or IsDiscoverable
            // attribute to bool throws ArgumentNullException, which the caller reports as an
            // invalid file.
            var discoverable = inputs.Where(input => !(bool)input.Attribute(nameof(ISourceItem.IsDirectory)) || (bool)input.Attribute(nameof(ISourceItem.IsDiscoverable)))
                .Select(input => Attribute(input, "Path")).ToList();
            if (discoverable.Any())
            {
                try
                {
                    // Discovery builds the solution's source items, which ReadItems later matches
                    // by path to reuse for file items.
                    await solution.AddDiscoverableItemsAsync(discoverable, token);
                }
                catch (DiscoveryException)
                {
                    // As for the add-folder command: the failures are logged under Discovery and
                    // the inputs stay; the rest of the solution opens.
                }
            }
            // Every other input path, that is the undiscoverable directories; Except also drops
            // duplicate paths.
            var undiscoverable = inputs.Select(input => Attribute(input, "Path")).Except(discoverable).ToList();
            if (undiscoverable.Any())
            {
                solution.AddUndiscoverableDirectories(undiscoverable);
            }

            // Distributions by name, so relationships and products can find the packages read
            // here.
            var distributions = new Dictionary<string, IDistribution>();
            // Created lazily: the package manager is asked only when a name is missing from the
            // solution, and at most once for the whole load.
            var installedPackages = new Lazy<Task<IEnumerable<IPackage>>>(_packageManagerWrapper.GetInstalledPackagesAsync);
            var distributionElements = root.Elements("Distributions").Elements().ToList();
            foreach (var element in distributionElements)
            {
                // The element name picks the factory through DistributionKinds; an unknown element
                // name fails the load as invalid.
                var distribution = _distributionFactory[Kind(DistributionKinds, element)](Attribute(element, nameof(IDistribution.Name)), solution);
                // Package properties are tried on every distribution; those its type lacks or
                // cannot set are skipped.
                ReadProperties(element, distribution, DistributionProperties.Concat(PackageProperties));
                ReadOptions(element.Element("Options"), distribution.PluginConfigurationOptions);
                // A missing Items element adds no items.
                ReadItems(element.Element("Items"), distribution, solution, missingSources);
                if (distribution is IPackage package)
                {
                    package.CustomExecutes = element.Elements("CustomExecutes").Elements().Select(ReadCustomExecute).ToList();
                }
                // A later distribution of the same name replaces the earlier one in this lookup,
                // though both are added to the solution.
                distributions[distribution.Name] = distribution;
                solution.AddDistribution(distribution);
            }
            // Relationships are read in a second pass, once every distribution exists, so a
            // package may relate to one that comes after it in the file.
            foreach (var element in distributionElements.Where(element => element.Name == "Package"))
            {
                var package = (IPackage)distributions[Attribute(element, nameof(IDistribution.Name))];
                foreach (var relationshipElement in element.Elements("Relationships").Elements())
                {
                    // PackageName and Constraint are required, Constraint parsed as an enum name;
                    // an absent Version passes null.
                    var relationship = _relationshipFactory(
                        Attribute(relationshipElement, nameof(IPackageRelationship.PackageName)),
                        (Constraint)FromText(Attribute(relationshipElement, nameof(IPackageRelationship.Constraint)), typeof(Constraint)),
                        (string)relationshipElement.Attribute(nameof(IPackageRelationship.Version)));
                    ReadProperties(relationshipElement, relationship, RelationshipProperties);
                    // Package names the related distribution or installed package; without it,
                    // Package is left as the factory made it.
                    var other = (string)relationshipElement.Attribute("Package");
                    if (other != null)
                    {
                        // Awaited for each relationship, yet the installed packages are fetched at
                        // most once through the shared Lazy.
                        relationship.Package = await GetPackageAsync(distributions, installedPackages, other);
                    }
                    package.AddPackageRelationship(relationship);
                }
            }

            // Feeds come last because their package products look packages up by name.
            foreach (var element in root.Elements("Feeds").Elements())
            {
                var feed = _feedFactory[Kind(FeedKinds, element)](Attribute(element, nameof(IFeed.Name)), solution);
                ReadProperties(element, feed, FeedProperties);
                foreach (var productElement in element.Elements("Products").Elements())
                {
                    // An on-disk installer product is made from its Path alone; any other element
                    // becomes a product made for the feed's type around the named package.
                    var product = productElement.Name == "OnDiskInstallerProduct"
                        ? _onDiskInstallerProductFactory(Attribute(productElement, nameof(IOnDiskInstallerProduct.Path)))
                        : _productFactory[feed.GetType()](await GetPackageAsync(distributions, installedPackages, Attribute(productElement, "Package")));
                    ReadProperties(productElement, product, ProductProperties);
                    feed.AddProduct(product);
                }
                // Feeds are added straight to the solution's Feeds collection, while distributions
                // go through AddDistribution.
                solution.Feeds.Add(feed);
            }
        }

        /// <summary>
        /// The solution's package of that name, else the installed package of that name (a
        /// relationship or product taken from the installed packages).
        /// </summary>
        private static async Task<IPackage> GetPackageAsync(Dictionary<string, IDistribution> distributions, Lazy<Task<IEnumerable<IPackage>>> installedPackages, string name)
        {
            // Only an IPackage is taken from the solution: with a source distribution named 'A'
            // and an installed package 'A', the installed one is returned. The installed name must
            // match exactly, and a name found nowhere fails the load as invalid.
            return distributions.TryGetValue(name, out var distribution) && distribution is IPackage package
                ? package
                : (await installedPackages.Value).FirstOrDefault(installed => installed.Name == name)
                    ?? throw new InvalidDataException($"neither the solution nor this computer has a package named '{name}'.");
        }

        private static XElement WriteDistribution(IDistribution distribution)
        {
            // The element name is the first kind the distribution implements.
            var element = new XElement(KindName(DistributionKinds, distribution));
            WriteProperties(element, distribution, DistributionProperties.Concat(PackageProperties));
            element.Add(WriteOptions(distribution.PluginConfigurationOptions));
            // Root directory items are left out; the load reads only File, Shortcut and Directory
            // elements.
            element.Add(new XElement("Items", distribution.DistributionItems.Where(item => !(item is IDistributionRootDirectoryItem)).Select(WriteItem)));
            if (distribution is IPackage package)
            {
                element.Add(new XElement("Relationships", package.PackageRelationships.Select(relationship =>
                {
                    var relationshipElement = new XElement("Relationship");
                    // PackageName, Constraint and Version are written here too, since the load
                    // passes them to the relationship factory instead of setting them.
                    WriteProperties(relationshipElement, relationship, RelationshipProperties.Concat(new[] { nameof(IPackageRelationship.PackageName), nameof(IPackageRelationship.Constraint), nameof(IPackageRelationship.Version) }));
                    // Adding null adds nothing, so a relationship without a package gets no
                    // Package attribute.
                    relationshipElement.Add(relationship.Package == null ? null : new XAttribute("Package", relationship.Package.Name));
                    return relationshipElement;
                })));
                element.Add(new XElement("CustomExecutes", package.CustomExecutes.Select(customExecute =>
                {
                    var customExecuteElement = new XElement("CustomExecute");
                    WriteProperties(customExecuteElement, customExecute, CustomExecuteProperties);
                    // The root is saved by logical name and found again by that name in
                    // ReadCustomExecute.
                    customExecuteElement.Add(customExecute.Root == null ? null : new XAttribute(nameof(ICustomExecute.Root), customExecute.Root.LogicalName));
                    return customExecuteElement;
                })));
            }
            return element;
        }

        private static XElement WriteItem(IDistributionItem item)
        {
            // The element name follows the item's kind; an item that is neither a file nor a
            // shortcut is written as a Directory.
            var element = new XElement(
                item is IDistributionFileItem ? "File" : item is IDistributionShortcutItem ? "Shortcut" : "Directory",
                new XAttribute(nameof(IDistributionItem.Name), item.Name),
                new XAttribute("Destination", item.DestinationRelativePath));
            switch (item)
            {
                case IDistributionFileItem fileItem:
                    element.Add(new XAttribute("Source", fileItem.SourceAbsolutePath));
                    WriteProperties(element, fileItem, FileItemProperties);
                    element.Add(WriteOptions(fileItem.PluginConfigurationOptions));
                    break;
                // A shortcut's target is kept as a destination path, resolved on load after all
                // items exist; a shortcut without a target gets no Target attribute.
                case IDistributionShortcutItem shortcutItem when shortcutItem.Target != null:
                    element.Add(new XAttribute(nameof(IDistributionShortcutItem.Target), shortcutItem.TargetPath));
                    break;
            }
            return element;
        }

        private void ReadItems(XElement itemsElement, IDistribution distribution, ISolution solution, List<string> missingSources)
        {
            // Shortcut targets wait until after the loop, since a target may be an item that comes
            // later in the file.
            var shortcutTargets = new List<Tuple<IDistributionShortcutItem, string>>();
            foreach (var element in itemsElement?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var name = Attribute(element, nameof(IDistributionItem.Name));
                var destination = Attribute(element, "Destination");
                IDistributionItem item;
                switch (element.Name.LocalName)
                {
                    case "File":
                        var source = Attribute(element, "Source");
                        // A file item reuses the source item the solution already has for that
                        // path; otherwise a new source item is made and marked missing when the
                        // file is absent.
                        var sourceItem = solution.SourceItemsSet.FirstOrDefault(candidate => candidate.AbsolutePath.PathEquals(source));
                        if (sourceItem == null)
                        {
                            sourceItem = new SourceItem(source, false) { IsMissing = !File.Exists(source) };
                        }
                        // A reused source item may also be missing and is listed the same way.
                        if (sourceItem.IsMissing)
                        {
                            missingSources.Add(source);
                        }
                        item = _fileItemFactory(sourceItem, destination);
                        ReadProperties(element, item, FileItemProperties);
                        ReadOptions(element.Element("Options"), ((IDistributionFileItem)item).PluginConfigurationOptions);
                        break;
                    case "Shortcut":
                        var shortcut = _shortcutItemFactory(name, destination);
                        shortcutTargets.Add(Tuple.Create(shortcut, (string)element.Attribute(nameof(IDistributionShortcutItem.Target))));
                        item = shortcut;
                        break;
                    case "Directory":
                        item = _directoryItemFactory(name, destination);
                        break;
                    default:
                        throw new InvalidDataException($"'{element.Name}' is not a kind of item.");
                }
                // Name is set after creation for every kind, including file items whose factory
                // takes no name.
                item.Name = name;
                // Each item joins the distribution before shortcuts are resolved, so targets can
                // be found among the distribution's items.
                item.MoveToDistribution(distribution);
            }
            foreach (var shortcutTarget in shortcutTargets.Where(shortcutTarget => shortcutTarget.Item2 != null))
            {
                // Matched by destination path; a path that matches no item leaves the shortcut's
                // Target null.
                shortcutTarget.Item1.Target = distribution.DistributionItems.FirstOrDefault(item => item.DestinationRelativePath.PathEquals(shortcutTarget.Item2));
            }
        }

        private ICustomExecute ReadCustomExecute(XElement element)
        {
            var customExecute = new CustomExecute();
            ReadProperties(element, customExecute, CustomExecuteProperties);
            // An absent Root leaves the new custom execute's root as it is; a named root must
            // match a target root's logical name exactly, or the load fails.
            var root = (string)element.Attribute(nameof(ICustomExecute.Root));
            if (root != null)
            {
                customExecute.Root = _targetRootDirectoryMapper.RootDirectories.FirstOrDefault(directory => directory.LogicalName == root)
                    ?? throw new InvalidDataException($"there is no target root directory named '{root}'.");
            }
            return customExecute;
        }

        private XElement WriteFeed(IFeed feed)
        {
            var element = new XElement(KindName(FeedKinds, feed));
            WriteProperties(element, feed, FeedProperties);
            element.Add(new XElement("Products", feed.Products.Select(product =>
            {
                // The load tells the two kinds apart by this element name.
                var productElement = new XElement(product is IOnDiskInstallerProduct ? "OnDiskInstallerProduct" : "PackageProduct");
                if (product is IOnDiskInstallerProduct onDiskInstallerProduct)
                {
                    productElement.Add(new XAttribute(nameof(IOnDiskInstallerProduct.Path), onDiskInstallerProduct.Path));
                }
                if (product is IPackageProduct packageProduct)
                {
                    productElement.Add(new XAttribute("Package", packageProduct.Package.Name));
                }
                WriteProperties(productElement, product, ProductProperties);
                return productElement;
            })));
            return element;
        }

        /// <summary>
        /// Each option's value as text; a dialog option's values one Value element each.
        /// </summary>
        private static XElement WriteOptions(IEnumerable<IConfigurationOption> options)
        {
            return new XElement("Options", options.Select(option =>
            {
                var element = new XElement("Option", new XAttribute(nameof(IConfigurationOptionDefinition.Name), option.Definition.Name));
                // A dialog option is written as one Value element per value, in order, which
                // ReadOptions pairs back by position.
                if (option.Value is IDialogConfigurationOptionValues dialogValues)
                {
                    element.Add(dialogValues.Values.Select(value => new XElement("Value", ToText(value.GetValue()))));
                }
                else
                {
                    // A null value becomes an empty Value attribute.
                    element.Add(new XAttribute("Value", ToText(option.Value.GetValue()) ?? string.Empty));
                }
                return element;
            }));
        }

        /// <summary>
        /// Sets the values of the options that the file names; a value takes the type of the
        /// option's current value. Options the file does not name keep their values.
        /// </summary>
        private static void ReadOptions(XElement optionsElement, IEnumerable<IConfigurationOption> options)
        {
            foreach (var element in optionsElement?.Elements("Option") ?? Enumerable.Empty<XElement>())
            {
                // Options are matched by definition name; an option the file names but the model
                // lacks is ignored.
                var option = options.FirstOrDefault(candidate => candidate.Definition.Name == (string)element.Attribute(nameof(IConfigurationOptionDefinition.Name)));
                if (option?.Value is IDialogConfigurationOptionValues dialogValues)
                {
                    // Zip stops at the shorter list: extra values in the file are ignored, and
                    // extra values in the model keep theirs.
                    foreach (var pair in dialogValues.Values.Zip(element.Elements("Value"), Tuple.Create))
                    {
                        pair.Item1.SetValue(FromText((string)pair.Item2, pair.Item1.GetValue()?.GetType()));
                    }
                }
                else
                {
                    // The text takes the type of the current value; with no current value it is
                    // stored as a string, so "5" stays "5".
                    option?.Value.SetValue(FromText((string)element.Attribute("Value"), option.Value.GetValue()?.GetType()));
                }
            }
        }

        private static void WriteProperties(XElement element, object model, IEnumerable<string> names)
        {
            // Names the model's runtime type lacks are skipped, and a property whose value is null
            // writes no attribute.
            foreach (var property in names.Select(name => model.GetType().GetProperty(name)).Where(property => property != null))
            {
                var value = ToText(property.GetValue(model));
                if (value != null)
                {
                    element.Add(new XAttribute(property.Name, value));
                }
            }
        }

        private static void ReadProperties(XElement element, object model, IEnumerable<string> names)
        {
            // Only settable properties are read; an absent attribute leaves the property's value
            // unchanged.
            foreach (var property in names.Select(name => model.GetType().GetProperty(name)).Where(property => property != null && property.CanWrite))
            {
                var value = (string)element.Attribute(property.Name);
                if (value != null)
                {
                    property.SetValue(model, FromText(value, property.PropertyType));
                }
            }
        }

        private static string ToText(object value)
        {
            // Enums are kept by name; other values go through their type converter with the
            // invariant culture, so a double 1.5 is saved as "1.5" whatever the machine's culture.
            return value == null || value is Enum ? value?.ToString() : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        private static object FromText(string text, Type type)
        {
            try
            {
                // Enum names are parsed case-sensitively; other types, such as bool from "True",
                // go through their type converter.
                return type == null || type == typeof(string) ? text
                    : type.IsEnum ? Enum.Parse(type, text)
                    : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
            }
            catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is NotSupportedException)
            {
                // Parse failures become InvalidDataException so that the load reports the file as
                // invalid.
                throw new InvalidDataException($"'{text}' is not a {type.Name}.");
            }
        }

        private static string Attribute(XElement element, string name)
        {
            // For required attributes: a missing one fails the load, naming the element and the
            // attribute.
            return (string)element.Attribute(name) ?? throw new InvalidDataException($"{element.Name} has no {name}.");
        }

        private static Type Kind(Dictionary<string, Type> kinds, XElement element)
        {
            // The element's local name picks the kind; an unknown one fails the load, naming the
            // parent element.
            return kinds.TryGetValue(element.Name.LocalName, out var kind) ? kind : throw new InvalidDataException($"'{element.Name}' is not a kind of {element.Parent.Name}.");
        }

        private static string KindName(Dictionary<string, Type> kinds, object model)
        {
            // A saved model must implement one of the listed interfaces, or First throws
            // InvalidOperationException.
            return kinds.First(kind => kind.Value.IsInstanceOfType(model)).Key;
        }
    }
}
