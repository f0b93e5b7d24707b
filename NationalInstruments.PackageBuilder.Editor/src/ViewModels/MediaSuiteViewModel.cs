/*
 * Builds the display model for one installer suite. The constructor fills in a name and a
 * description from the suite definition, then creates one product model per suite entry through
 * the supplied factory. A product whose package name already appears among the solution's package
 * distributions is unchecked and locked; every other product starts checked and can be toggled.
 * The suite's own nullable selection lets a caller show a partly checked state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;
using ISolutionProvider = NationalInstruments.PackageBuilder.Engine.ISolutionProvider;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// ViewModel for a media suite, managed by DevExpress View Models
    /// </summary>
    [POCOViewModel]
    public class MediaSuiteViewModel : IMediaSuiteViewModel
    {
        /// <summary>
        /// Nullable so the suite check box can take a third, mixed state; OnDiskSourceViewModel
        /// sets it to null when only some products are selected.
        /// </summary>
        public virtual bool? Selected { get; set; } = true;
        public bool IsSelectable { get; set; } = true;    
        
        // Constructor defined for public use. DevExpress automatically creates POCO Viewmodels behind the scenes
        public MediaSuiteViewModel(string path, MediaSuiteDefinition mediaSuiteDefinition, Func<string, MediaProductDefinition, IMediaProductViewModel> mediaProductViewModelFactory, ISolutionProvider solutionProvider)
        {
            // Set before the products are built, because the factory gives each product this same
            // installer path.
            Path = path;
            SetProperties(this, path, mediaSuiteDefinition);

            var solutionPackages = solutionProvider.Solution.Distributions.OfType<IPackage>();
            SuiteContents = mediaSuiteDefinition.SuiteContents.Select(m =>
                                                                      {
                                                                          var mediaProductViewModel = mediaProductViewModelFactory(Path, m);
                                                                          // Matched by package name only, so a product matches
                                                                          // any solution package of that name whatever its
                                                                          // version.
                                                                          var isOnDisk = solutionPackages.Any(sp => sp.PackageName == mediaProductViewModel.PackageName);
                                                                          mediaProductViewModel.IsSelectable = !isOnDisk;
                                                                          mediaProductViewModel.Selected = !isOnDisk;
                                                                          return mediaProductViewModel;
                                                                      }).ToList();
        }

        public virtual string Path { get; protected set; }
        public virtual string Name { get; protected set; }
        public virtual string ShortDescription { get; protected set; }
        
        public virtual IList<IMediaProductViewModel> SuiteContents { get; }
        
        private static void SetProperties(MediaSuiteViewModel mediaSuiteViewModel, string path, MediaSuiteDefinition mediaSuiteDefinition)
        {
            mediaSuiteViewModel.Name = GetName(mediaSuiteDefinition);
            mediaSuiteViewModel.ShortDescription = GetDescription(path, mediaSuiteDefinition.ShortDescription);
        }
        
        // If no Name property in the XML, then use the name of the first product in the suite because we need something to display in the UI
        private static string GetName(MediaSuiteDefinition mediaSuiteDefinition)
        {
            // A whitespace-only name counts as missing, and a suite with neither a name nor any
            // products falls back to the placeholder text.
            if (string.IsNullOrWhiteSpace(mediaSuiteDefinition.Name))
            {
                return mediaSuiteDefinition.SuiteContents.Any() ? mediaSuiteDefinition.SuiteContents.First().Name : "(Empty Suite)";
            }

            return mediaSuiteDefinition.Name;
        }
        
        private static string GetDescription(string path, string shortDescription)
        {
            // Example: the path D:\Install.exe with the description "Drivers" gives two lines, the
            // path and then "Drivers". A blank description gives just the path.
            return string.IsNullOrWhiteSpace(shortDescription) ? path : path + Environment.NewLine + shortDescription;
        }
    }
}
