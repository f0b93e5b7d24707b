/*
 * Turns an .mxb input file into source code for the active project's language. Generate checks for
 * the host services it needs and binds the project helper to the active project. It loads the file
 * as a task, picks a code style from the project type, and gets a recipe and its generator
 * library. It then fills the generator manager's cache and has the manager generate from that
 * library. Every recipe taken from the task is released in a finally block before the task is
 * disposed. DefaultExtension asks the language service of the active project for its dotted
 * extension.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TemplateWizard;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Text;
using EnvDTE;
using NationalInstruments.MeasurementStudio.AssistantFramework;
using Microsoft.VisualStudio.Shell;
using System.Collections;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    [ComVisible(true)]
    [Guid("226F206F-527B-4B87-BE60-C786783E05E6")]
    [ProgId("NationalInstruments.MeasurementStudio.Tools.DotNET.MxbCodeGenerator.2012")]
    class MxbCodeGenerator : SingleFileGenerator
    {
        /// <summary>
        /// These are passed to DTE.get_Properties to reach the Text Editor plain-text options page
        /// and read its tab settings.
        /// </summary>
        const string TextEditorCategory = "TextEditor";
        const string PlainTextPage = "PlainText";
        const string InsertTabsPropertyName = "InsertTabs";
        const string TabSizePropertyName = "TabSize";

        /// <summary>
        /// These are the keys under which Generate stores its values in the generator manager's
        /// cache before calling manager.Generate.
        /// </summary>
        const string InputFilePathCacheKey = "InputFilePath";
        const string NamespaceNameCacheKey = "NamespaceName";
        const string ClassNameCacheKey = "ClassName";
        const string FileNameCacheKey = "FileName";
        const string ArgumentsCacheKey = "Arguments";
        const string InsertTabsCacheKey = "InsertTabs";
        const string TabSizeCacheKey = "TabSize";
        const string IsEvalOrBetaCacheKey = "IsEvalOrBeta";
        const string RuntimeVersionCacheKey = "RuntimeVersion";
        const string IsMaxTaskCacheKey = "IsMaxTask";
        const string MaxTaskNameCacheKey = "MaxTaskName";
        const string ExampleCodeRecipeCacheKey = "ExampleCodeRecipe";

        protected override string Name
        {
            get { return Resources.MxbFileCodeGeneratorName; }
        }

        protected override void HandleException(Exception exception, string suggestion, ErrorType errorType)
        {
            ExceptionHandler.HandleException(this, exception, suggestion, errorType);
        }

        protected override string DefaultExtension
        {
            get
            {
                // A missing service throws ServiceException. A missing active project or language
                // service returns an empty string instead of throwing.
                IMsDotNETProjectHelper projectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
                if (projectHelper == null)
                {
                    throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
                }

                IMsShell shell = this.GetService(typeof(IMsShell)) as IMsShell;
                if (shell == null)
                {
                    throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
                }

                if (shell.ActiveProject == null)
                {
                    return string.Empty;
                }
                // The helper is bound to the active project before its LanguageService is read.
                projectHelper.Initialize(shell.ActiveProject);

                if (projectHelper.LanguageService == null)
                {
                    return string.Empty;
                }

                return projectHelper.LanguageService.DottedDefaultExtension;
            }
        }

        protected override string Generate()
        {
            string fileName = StringUtility.RemoveSpace(Path.GetFileNameWithoutExtension(this.InputFilePath));
            // The class name must start with a letter, so any other first character gets a "C"
            // prefix, e.g. "1Task" becomes "C1Task" and "Task1" stays as is. An empty fileName
            // makes className[0] throw IndexOutOfRangeException.
            string className = fileName;
            if (!char.IsLetter(className[0]))
            {
                className = "C" + className;
            }

            CodeGeneratorOptions options = new CodeGeneratorOptions();
            options.BlankLinesBetweenMembers = true;
            options.BracingStyle = "C";

            string code = null;

            IMsProduct product = GetService(typeof(IMsProduct)) as IMsProduct;
            if (product == null)
            {
                throw new ServiceException(typeof(IMsProduct), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            IMsShell shell = GetService(typeof(IMsShell)) as IMsShell;
            if (shell == null)
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            IMsProjectHelper projectHelper = GetService(typeof(IMsProjectHelper)) as IMsProjectHelper;
            if (projectHelper == null)
            {
                throw new ServiceException(typeof(IMsProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // Binding the helper here comes before its ProjectType is read to choose the code
            // style.
            projectHelper.Initialize(shell.ActiveProject);

            MxbFile mxbFile = MxbFile.CreateFromFile(this.InputFilePath);
            // The using block disposes the task only after the inner finally has released the
            // recipe.
            using (MxwTask task = MxwTask.CreateFromMxbFile(mxbFile))
            {
                // This stays null until GetRecipe returns, so an exception before that skips
                // CleanupRecipe.
                Recipe recipe = null;
                try
                {
                    IMsAspCodeGeneratorManager manager = GetService(typeof(IMsAspCodeGeneratorManager)) as IMsAspCodeGeneratorManager;
                    if (manager == null)
                    {
                        throw new ServiceException(typeof(IMsAspCodeGeneratorManager), PublicResources.RepairOrReinstallMeasurementStudio);
                    }

                    // Only C# and Visual Basic projects map to a style; any other project type
                    // throws in GetAssistantGuid.
                    Guid styleId = GetAssistantGuid(projectHelper.ProjectType);

                    recipe = task.GetRecipe(styleId);
                    // The library comes from the recipe for the task's active style and must exist
                    // on disk. Otherwise a critical MStudioException stops generation before any
                    // cache entry is written.
                    string library = recipe.GetLibrary(task.ActiveStyleId);
                    if (!File.Exists(library))
                    {
                        throw new MStudioException(Resources.AssistantsDirectoryNotFound, PublicResources.ContactNationalInstruments, ErrorType.Critical);
                    }

                    DTE dte = GetService(typeof(DTE)) as DTE;
                    if (dte == null)
                    {
                        throw new ServiceException(typeof(DTE), PublicResources.RepairOrReinstallVisualStudio);
                    }

                    // The InsertTabs and TabSize values are cached as read, without conversion.
                    Properties props = dte.get_Properties(TextEditorCategory, PlainTextPage);
                    Property insertTabsProperty = props.Item(InsertTabsPropertyName);
                    Property tabSizeProperty = props.Item(TabSizePropertyName);

                    bool isEvalOrBeta = false;
                    // Only a Beta license type sets the flag. The LicenseManager is disposed right
                    // after the check.
                    using (LicenseManager licenseManager = new LicenseManager(this, true))
                    {
                        if (licenseManager.GetLicenseType(licenseManager.Edition) == LicenseType.Beta)
                        {
                            isEvalOrBeta = true;
                        }
                    }

                    manager.AddToCache(InputFilePathCacheKey, this.InputFilePath);
                    manager.AddToCache(NamespaceNameCacheKey, this.DefaultNamespace);
                    manager.AddToCache(ClassNameCacheKey, className);
                    manager.AddToCache(FileNameCacheKey, fileName);
                    manager.AddToCache(ArgumentsCacheKey, recipe.RecipePtr);
                    manager.AddToCache(InsertTabsCacheKey, insertTabsProperty.Value);
                    manager.AddToCache(TabSizeCacheKey, tabSizeProperty.Value);
                    manager.AddToCache(IsEvalOrBetaCacheKey, isEvalOrBeta);
                    manager.AddToCache(RuntimeVersionCacheKey, product.Version);

                    // Both MaxTask keys are written on each call, with an empty name for other
                    // file types, so a value from an earlier call never lingers.
                    if (mxbFile.Type == MxbType.MaxTask)
                    {
                        manager.AddToCache(IsMaxTaskCacheKey, true);
                        manager.AddToCache(MaxTaskNameCacheKey, mxbFile.MaxTaskName);
                    }
                    else
                    {
                        manager.AddToCache(IsMaxTaskCacheKey, false);
                        manager.AddToCache(MaxTaskNameCacheKey, String.Empty);
                    }

                    // Only the two DAQmx assistant styles build an example-code recipe. Other
                    // styles cache an empty Hashtable under the same key.
                    if (task.ActiveStyleId == TaskStyle.MeasurementStudio.DaqmxAssistantMax || task.ActiveStyleId == TaskStyle.MeasurementStudio.DaqmxAssistantBlob)
                    {
                        ExampleCodeRecipe exampleCodeRecipe = null;
                        try
                        {
                            exampleCodeRecipe = task.GetExampleCodeRecipe(CodeStyle.MeasurementStudio.MStudioExampleCodeStyle);
                            manager.AddToCache(ExampleCodeRecipeCacheKey, exampleCodeRecipe.GetExampleCodeRecipeInfo());
                        }
                        finally
                        {
                            // The example recipe is released even when GetExampleCodeRecipeInfo or
                            // AddToCache throws. It is null only if GetExampleCodeRecipe itself
                            // failed.
                            if (exampleCodeRecipe != null)
                            {
                                task.CleanupRecipe(exampleCodeRecipe);
                            }
                        }
                    }
                    else
                    {
                        manager.AddToCache(ExampleCodeRecipeCacheKey, new Hashtable());
                    }

                    // The manager generates from the library using the values cached above. Any
                    // exception propagates after the recipe is cleaned up.
                    code = manager.Generate(library);
                }
                finally
                {
                    if (recipe != null)
                    {
                        task.CleanupRecipe(recipe);
                    }
                }
            }

            return code;
        }

        /// <summary>
        /// The enum is validated first, then mapped: CSharp to the C# code style and VisualBasic to
        /// the VB code style. Any other defined value throws a plain Exception.
        /// </summary>
        protected Guid GetAssistantGuid(ProjectType projectType)
        {
            ParameterCheck.ValidateEnum(projectType, "projectType");

            switch (projectType)
            {
                case ProjectType.CSharp:
                    return CodeStyle.MeasurementStudio.MStudioCSharpCodeStyle;
                case ProjectType.VisualBasic:
                    return CodeStyle.MeasurementStudio.MStudioVBCodeStyle;
                default:
                    throw new Exception(Resources.UnknownProjectTypeError);
            }
        }


    }
}
