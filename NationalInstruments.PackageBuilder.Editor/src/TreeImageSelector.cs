/*
 * Chooses the image for each row of a DevExpress tree list from the row's view model and node
 * state. Folders, packages, feeds and other kinds map to a NodeType whose image path is registered
 * in a static table and loaded lazily into a static cache. File rows first try a real file icon
 * from a shared IconHelper and fall back to the generic document image. Rows without a selectable
 * view model or node, and view model types not listed, get no image.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class TreeImageSelector : TreeListNodeImageSelector, ITreeImageSelector
    {
        /// <summary>
        /// Static, so every selector instance shares the loaded images and the file-icon cache.
        /// </summary>
        private static readonly Dictionary<NodeType, BitmapImage> ImageCache;
        private static readonly Dictionary<NodeType, string> Images;
        private static readonly IconHelper IconHelper;

        static TreeImageSelector()
        {
            Images = new Dictionary<NodeType, string>();
            ImageCache = new Dictionary<NodeType, BitmapImage>();
            IconHelper = new IconHelper();
            // Every NodeType that Select can produce needs an entry here, because
            // GetImageByNodeType indexes this table directly and a missing key throws
            // KeyNotFoundException.
            Images.Add(NodeType.FolderClosed, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Folder Closed.ico");
            Images.Add(NodeType.FolderOpen, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Folder Open.ico");

            Images.Add(NodeType.InputFolderClosed, "/ObnenoEditor;component\\Resources\\Images\\DevMadeIcons\\InputDirectory_16x.png");
            Images.Add(NodeType.InputFolderOpen, "/ObnenoEditor;component\\Resources\\Images\\DevMadeIcons\\InputDirectoryOpen_16x.png");
            // Missing input files and disconnected distribution items share the warning image.
            Images.Add(NodeType.InputFileMissing, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Warning.ico");

            Images.Add(NodeType.VirtualFolderClosed, "/ObnenoEditor;component\\Resources\\Images\\DevMadeIcons\\VirtualFolderClosed_16x.png");
            Images.Add(NodeType.VirtualFolderOpen, "/ObnenoEditor;component\\Resources\\Images\\DevMadeIcons\\VirtualFolderOpen_16x.png");

            Images.Add(NodeType.DistributionItemDisconnected, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Warning.ico");

            Images.Add(NodeType.Document, "/ObnenoEditor;component\\Resources\\Images\\DevMadeIcons\\Document_16x.png");
            Images.Add(NodeType.Nipkg, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Package.ico");
            Images.Add(NodeType.SourceDistribution, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Source Distribution.ico");
            Images.Add(NodeType.NipkgDependency, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Package Reference.ico");
			Images.Add(NodeType.LocalFeed, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Local Repository.ico");
			Images.Add(NodeType.SystemLinkFeed, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\SystemLink Feed.ico");
			Images.Add(NodeType.PackageInstaller, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Package Installer.png");

            Images.Add(NodeType.Shortcut, "/ObnenoEditor;component\\Resources\\Images\\IconsFromTechComm\\Shortcut_x16.png");
        }

        public override ImageSource Select(TreeListRowData rowData)
        {
            var node = rowData.Node;
            var selectableObject = rowData.Row as ISelectableObject;

            if (selectableObject is null || node is null) 
                return null;

            // Starting value; a file row whose icon cannot be extracted ends up with this generic
            // document image.
            var nodeType = NodeType.Document;
            // Cases are tested top to bottom and the first matching interface wins, so a view
            // model that implements several of them is classified by the earliest one, for example
            // a physical directory before a file item.
            switch (selectableObject)
            {
                case ISourcePhysicalDirectoryItemViewModel _:
                    // Physical directories follow the node's expansion state, so an expanded
                    // folder with no children still shows as open.
                    nodeType = node.IsExpanded ? NodeType.FolderOpen : NodeType.FolderClosed;
                    break;
                case ISourceFileItemViewModel fileItemViewModel:
                {
                    var fileItem = fileItemViewModel.Model;

                    if (fileItem.IsMissing)
                    {
                        nodeType = NodeType.InputFileMissing;
                        break;
                    }

                    // Directories are checked after the missing test, so a missing directory shows
                    // the warning image.
                    if (fileItem.IsDirectory)
                    {
                        // Directory rows take their type from GetDirectoryNodeType on the node
                        // rather than from the expansion flag directly.
                        nodeType = rowData.Node.GetDirectoryNodeType(fileItemViewModel);
                        break;
                    }

                    // For a plain file, the extracted icon is returned directly and bypasses the
                    // NodeType image cache.
                    var iconInfo = IconHelper.GetIconForDocument(fileItem);
                    if (iconInfo != null)
                    {
                        return iconInfo.ImageSource;
                    }
                    break;
                }
                case ISourceLogicalDirectoryItemViewModel sourceNodeViewModel:
                    nodeType = rowData.Node.GetDirectoryNodeType(sourceNodeViewModel);
                    break;
                case IDistributionDirectoryItemViewModel directoryViewModel:
                    // Unlike physical directories, a distribution folder shows as open only when
                    // it is both expanded and has children, so an expanded empty folder stays
                    // closed.
                    nodeType = node.IsExpanded && directoryViewModel.HasChildren ? NodeType.FolderOpen : NodeType.FolderClosed;
                    break;
                case IDistributionFileItemViewModel distributionFileItemViewModel:
                {
                    var distributionFileItem = distributionFileItemViewModel.Model;

                    // Connected is tested first, so SourceItem is dereferenced only for connected
                    // items.
                    if (!distributionFileItem.Connected || distributionFileItem.SourceItem.IsMissing)
                    {
                        nodeType = NodeType.DistributionItemDisconnected;
                        break;
                    }

                    if (distributionFileItem.SourceItem.IsDirectory)
                    {
                        // Directory sources always show the closed input-folder image, whatever
                        // the node's expansion state.
                        nodeType = NodeType.InputFolderClosed;
                        break;
                    }

                    // This overload repeats the connection and missing checks and would return the
                    // warning icon, but those cases have already been handled above.
                    var iconInfo = IconHelper.GetIconForDocument(distributionFileItem);

                    if (iconInfo != null)
                    {
                        return iconInfo.ImageSource;
                    }

                    break;
                }
                case IDistributionShortcutItemViewModel _:
                    nodeType = NodeType.Shortcut;
                    break;
                case IPackageViewModel _:
                    nodeType = NodeType.Nipkg;
                    break;
                case ISourceDistributionViewModel _:
                    nodeType = NodeType.SourceDistribution;
                    break;
                case IPackageRelationshipViewModel _:
                    nodeType = NodeType.NipkgDependency;
                    break;
				case IFeedViewModel feedViewModel:
				    var feed = feedViewModel.Model;
					switch (feed) 
					{
						case ILocalFeed _:
							nodeType = NodeType.LocalFeed;
							break;
						case ISystemLinkFeed _:
							nodeType = NodeType.SystemLinkFeed;
							break;
	                    case IPackageInstaller _:
		                    nodeType = NodeType.PackageInstaller;
		                    break;
						// Feed types other than the three listed use the local feed image.
						default:
							nodeType = NodeType.LocalFeed;
							break;
					}
					break;
                case IProductViewModel _:
                    nodeType = NodeType.Nipkg;
                    break;
                default:
                    // Returning null leaves the row with no image.
                    return null;
            }
            return GetImageByNodeType(nodeType);
        }

        public BitmapImage GetImageByNodeType(NodeType nodeType)
        {
            // Loads each image on first request and returns the same BitmapImage on later
            // requests.
            if (ImageCache.ContainsKey(nodeType))
                return ImageCache[nodeType];
            // Paths are WPF resource paths relative to the application, hence
            // UriKind.RelativeOrAbsolute.
            var image = new BitmapImage(new Uri(Images[nodeType], UriKind.RelativeOrAbsolute));
            ImageCache.Add(nodeType, image);
            return image;
        }
    }
}
