// Stand-in for the IDE that loads the product's packages. It does the host's part
// and no more: it offers the services the packages ask for, creates and sites each package as the
// IDE does (the tools package first, so that the services it offers are there for the others),
// tells them the shell is ready, runs their commands the way a menu click does and answers the
// dialogs they show. What each step did is kept in the transcript.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VisualStudioHost
{
    /// <summary>
    /// The IDE: its service provider, its shell and the packages it has loaded.
    /// </summary>
    public sealed partial class Host : IOleServiceProvider, IProfferService, IDisposable
    {
        /// <summary>
        /// The packages' assemblies, in the order the IDE loads them.
        /// </summary>
        private static readonly string[] PackageAssemblies =
        {
            "NationalInstruments.MeasurementStudio.Tools",
            "NationalInstruments.MeasurementStudio.Tools.AssistantEditor",
            "NationalInstruments.MeasurementStudio.Tools.ParameterAssistant",
            "NationalInstruments.MeasurementStudio.Tools.DotNET",
        };

        private readonly Dictionary<Guid, object> _services = new Dictionary<Guid, object>();
        private readonly Dictionary<uint, KeyValuePair<Guid, IOleServiceProvider>> _proffered = new Dictionary<uint, KeyValuePair<Guid, IOleServiceProvider>>();
        private readonly List<Microsoft.VisualStudio.Shell.Package> _packages = new List<Microsoft.VisualStudio.Shell.Package>();
        private uint _nextCookie;

        static Host()
        {
            // The IDE's own assemblies that no package serves are stood in for by the host's (see
            // IdeAssemblies.cs).
            string[] ideAssemblies = { "PresentationFramework", "Microsoft.Internal.VisualStudio.Interop" };
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => ideAssemblies.Contains(new AssemblyName(e.Name).Name) ? typeof(Host).Assembly : null;
        }

        /// <summary>
        /// Starts the IDE on the solution in the folder: its projects are read from their files.
        /// </summary>
        public Host(string solutionFolder)
        {
            MainWindow = new Form { Text = "IDE", ShowInTaskbar = false };
            MainWindow.Show();
            Application.Idle += AnswerDialog;
            Dte = new Dte(this, solutionFolder);
            _services[typeof(SVsShell).GUID] = this;
            _services[typeof(SLocalRegistry).GUID] = this;
            _services[typeof(SVsUIShell).GUID] = this;
            _services[typeof(SProfferService).GUID] = this;
            _services[typeof(SVsRegisterEditors).GUID] = this;
            _services[typeof(SVsShellMonitorSelection).GUID] = this;
            _services[typeof(SVsSolution).GUID] = this;
            _services[typeof(SVsActivityLog).GUID] = this;
            _services[typeof(SAsyncServiceProvider).GUID] = this;
            _services[typeof(SVsTaskSchedulerService).GUID] = this;
            _services[typeof(EnvDTE.DTE).GUID] = Dte;
            _services[typeof(SDTE).GUID] = Dte;
        }

        /// <summary>
        /// Gets what the IDE and the packages did, one line each.
        /// </summary>
        public List<string> Transcript { get; } = new List<string>();

        /// <summary>
        /// Gets the IDE's automation object.
        /// </summary>
        public Dte Dte { get; }

        /// <summary>
        /// Gets the main window; the dialogs the packages show are owned by it.
        /// </summary>
        public Form MainWindow { get; }

        /// <summary>
        /// Loads every package as the IDE does (each is created, then sited, which initializes it),
        /// sets the options the user saved on their option pages, then tells the packages the shell
        /// is ready and its start-up is complete, and opens the solution.
        /// </summary>
        /// <param name="options">Options, each "category.page.property=value".</param>
        public void Start(params string[] options)
        {
            foreach (string assemblyName in PackageAssemblies)
            {
                try
                {
                    // Each package class is registered as the Package class of its assembly's namespace.
                    Type packageType = Assembly.Load(assemblyName).GetType(assemblyName + ".Package", true);
                    Microsoft.VisualStudio.Shell.Package package = (Microsoft.VisualStudio.Shell.Package)Activator.CreateInstance(packageType, true);
                    ErrorHandler.ThrowOnFailure(((IVsPackage)package).SetSite(this));
                    _packages.Add(package);
                    Transcript.Add("loaded: " + packageType.FullName);
                }
                catch (Exception e)
                {
                    Transcript.Add("not loaded: " + assemblyName + ": " + e.GetBaseException().Message);
                }
            }
            foreach (string option in options)
            {
                SetOption(option);
            }
            SetShellProperty((int)__VSSPROPID.VSSPROPID_Zombie, false);
            Dte.Events.RaiseStartupComplete(this);
            OpenSolution();
            Record();
        }

        /// <summary>
        /// Gets the types of an assembly that load: those with members of WPF's types do not under
        /// Mono.
        /// </summary>
        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Sets an option on the option page a package gives automation to, as a script does through
        /// the IDE's automation model (DTE.Properties): the property of the page's automation object
        /// is set.
        /// </summary>
        private void SetOption(string option)
        {
            int equals = option.IndexOf('=');
            int dot = option.LastIndexOf('.', equals);
            string page = option.Substring(0, dot);
            foreach (IVsPackage package in _packages)
            {
                object automation;
                try
                {
                    package.GetAutomationObject(page, out automation);
                }
                catch (Exception)
                {
                    // The package has no such page.
                    continue;
                }
                PropertyInfo property = automation.GetType().GetProperty(option.Substring(dot + 1, equals - dot - 1));
                property.SetValue(automation, System.ComponentModel.TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(option.Substring(equals + 1)));
                Transcript.Add("option: " + option);
                return;
            }
            throw new ArgumentException("No package has the option page " + page + ".", "option");
        }

        /// <summary>
        /// Takes a step and returns what it did.
        /// </summary>
        public List<string> Do(Action<Host> step)
        {
            int start = Transcript.Count;
            step(this);
            return Transcript.Skip(start).ToList();
        }

        /// <summary>
        /// Gets a service the way a package asks for one.
        /// </summary>
        public T GetService<T>() where T : class
        {
            return new Microsoft.VisualStudio.Shell.ServiceProvider(this).GetService(typeof(T)) as T;
        }

        /// <summary>
        /// Runs a command as a menu click does: the tool window or package that handles it is asked
        /// for its status, which runs its BeforeQueryStatus, and only a visible, enabled command is
        /// then run. The command is named in a package's command constants (its MenuItems.Constants,
        /// or its PkgCmdIDList beside its GuidList.cmdSet), or given as "command set GUID:id".
        /// </summary>
        /// <returns>Whether the command was run.</returns>
        public bool Run(string name)
        {
            CommandID command = FindCommand(name);
            Guid group = command.Guid;
            OLECMD[] status = { new OLECMD { cmdID = (uint)command.ID } };
            foreach (System.IServiceProvider commandHandler in _toolWindows.Cast<System.IServiceProvider>().Concat(_packages))
            {
                IOleCommandTarget target = commandHandler.GetService(typeof(IMenuCommandService)) as IOleCommandTarget;
                if (target == null || ErrorHandler.Failed(target.QueryStatus(ref group, 1, status, IntPtr.Zero)) || (status[0].cmdf & (uint)OLECMDF.OLECMDF_SUPPORTED) == 0)
                {
                    continue;
                }
                bool visible = (status[0].cmdf & (uint)OLECMDF.OLECMDF_INVISIBLE) == 0;
                bool enabled = (status[0].cmdf & (uint)OLECMDF.OLECMDF_ENABLED) != 0;
                Transcript.Add(string.Format("command {0}: {1}, {2}", name, visible ? "shown" : "hidden", enabled ? "enabled" : "disabled"));
                if (!visible || !enabled)
                {
                    return false;
                }
                int result = target.Exec(ref group, (uint)command.ID, 0, IntPtr.Zero, IntPtr.Zero);
                Machine.WaitForPrograms();
                Record();
                if (ErrorHandler.Failed(result))
                {
                    Transcript.Add("command failed: 0x" + result.ToString("X8"));
                }
                return true;
            }
            Transcript.Add("command " + name + ": no package handles it");
            return false;
        }

        /// <summary>
        /// Gets the command a name or "command set GUID:id" stands for.
        /// </summary>
        private CommandID FindCommand(string command)
        {
            string[] parts = command.Split(':');
            if (parts.Length == 2)
            {
                return new CommandID(new Guid(parts[0]), parts[1].StartsWith("0x") ? Convert.ToInt32(parts[1], 16) : int.Parse(parts[1]));
            }
            foreach (Type type in _packages.SelectMany(p => Types(p.GetType().Assembly)))
            {
                FieldInfo set = type.Name == "Constants" && type.Namespace.EndsWith(".MenuItems") ? type.GetFields(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(f => f.FieldType == typeof(Guid))
                    : type.Name == "PkgCmdIDList" ? type.Assembly.GetType(type.Namespace + ".GuidList", false)?.GetField("cmdSet", BindingFlags.Static | BindingFlags.Public) : null;
                FieldInfo id = set == null ? null : type.GetField(command + "MenuCommandId") ?? type.GetField("cmdid" + command);
                if (id != null && (type.Name == "Constants" || type.Assembly.GetType(type.Namespace + ".MenuItems.Constants", false) == null))
                {
                    return new CommandID((Guid)set.GetValue(null), (int)id.GetValue(null));
                }
            }
            throw new ArgumentException("No package names the command " + command + ".", "command");
        }

        /// <summary>
        /// Selects the node of a project or of a project item in the solution explorer; its project
        /// becomes the active one, and the packages listening for selection changes hear of it.
        /// </summary>
        public void Select(string path)
        {
            object found = Dte.Solution.Find(path);
            if (found == null)
            {
                throw new ArgumentException("The solution holds no " + path + ".", "path");
            }
            IVsHierarchy oldHierarchy;
            uint oldItem;
            SelectedHierarchy(out oldHierarchy, out oldItem);
            Project project = found as Project;
            ((Explorer)Dte.ToolWindows).Selected = project != null ? new ExplorerNode(project.Name, project, new ExplorerNode[0]) : Explorer.ItemNode((ProjectItemModel)found);
            Transcript.Add("selected: " + path);
            IVsHierarchy newHierarchy;
            uint newItem;
            SelectedHierarchy(out newHierarchy, out newItem);
            foreach (IVsSelectionEvents sink in _selectionSinks.Values.ToList())
            {
                sink.OnSelectionChanged(oldHierarchy, oldItem, null, null, newHierarchy, newItem, null, null);
            }
            Record();
        }

        /// <summary>
        /// Gets the project of the solution explorer's selection, the one the IDE's project actions
        /// act on.
        /// </summary>
        private Project SelectedProject()
        {
            Project project = ((object[])Dte.ActiveSolutionProjects).Cast<Project>().FirstOrDefault();
            if (project == null)
            {
                throw new InvalidOperationException("No project is selected.");
            }
            return project;
        }

        /// <summary>
        /// Adds a reference to the selected project as the IDE's Add Reference does: to a C# or
        /// Visual Basic project an assembly given by its file or its name, to a web site an assembly
        /// of the global assembly cache by its strong name (a file gives its own).
        /// </summary>
        public void AddReference(string assembly)
        {
            object project = SelectedProject().Object;
            if (project is VsWebSite.VSWebSite)
            {
                ((VsWebSite.VSWebSite)project).References.AddFromGAC(File.Exists(assembly) ? AssemblyName.GetAssemblyName(assembly).FullName : assembly);
            }
            else
            {
                ((VSLangProj.VSProject)project).References.Add(assembly);
            }
            Record();
        }

        /// <summary>
        /// Removes a reference, given by its assembly's name, from the selected project or web site.
        /// </summary>
        public void RemoveReference(string name)
        {
            object project = SelectedProject().Object;
            if (project is VsWebSite.VSWebSite)
            {
                ((VsWebSite.VSWebSite)project).References.Item(name).Remove();
            }
            else
            {
                (((VSLangProj.VSProject)project).References.Item(name) ?? throw new ArgumentException("The project has no reference " + name + ".", "name")).Remove();
            }
            Record();
        }

        /// <summary>
        /// Adds an existing file to the selected project, as the IDE's Add Existing Item does.
        /// </summary>
        public void AddItem(string path)
        {
            SelectedProject().ProjectItems.AddFromFile(path);
            Record();
        }

        /// <summary>
        /// Picks a row of the active tool window's grid by its label, as a click on it does: the grid
        /// selects it, and the window hears of the change.
        /// </summary>
        public void Pick(string label)
        {
            if (ActiveToolWindow == null)
            {
                throw new InvalidOperationException("No tool window is shown.");
            }
            PropertyGrid grid = Descendants((Control)ActiveToolWindow.Window).OfType<PropertyGrid>().First();
            // The grid's rows are reached through its selected one; an empty grid has none.
            GridItem root = grid.SelectedGridItem;
            while (root?.Parent != null)
            {
                root = root.Parent;
            }
            GridItem row = root == null ? null : Rows(root).FirstOrDefault(r => r.Label == label);
            if (row == null)
            {
                throw new ArgumentException("The tool window's grid has no row " + label + ".", "label");
            }
            // Its category first, so that the grid's selection changes even when the row was
            // selected already.
            grid.SelectedGridItem = row.Parent;
            grid.SelectedGridItem = row;
            Transcript.Add("picked: " + label);
            Record();
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));
        }

        private static IEnumerable<GridItem> Rows(GridItem item)
        {
            return item.GridItems.Cast<GridItem>().SelectMany(child => new[] { child }.Concat(Rows(child)));
        }

        /// <summary>
        /// Opens a file as the IDE does: in the editor registered for its extension, whose factory
        /// makes the document's view and data, else in a plain text window.
        /// </summary>
        public EnvDTE.Window OpenDocument(string fileName)
        {
            Transcript.Add("open: " + fileName);
            Form window = new Form { Text = Path.GetFileName(fileName), Owner = MainWindow, ShowInTaskbar = false };
            IVsEditorFactory factory = EditorFor(Path.GetExtension(fileName));
            if (factory != null)
            {
                IntPtr view;
                IntPtr data;
                string caption;
                Guid commandUI;
                int flags;
                ErrorHandler.ThrowOnFailure(factory.CreateEditorInstance(VSConstants.CEF_OPENFILE, fileName, null, null, VSConstants.VSITEMID_NIL, IntPtr.Zero, out view, out data, out caption, out commandUI, out flags));
                WindowPane pane = (WindowPane)Marshal.GetObjectForIUnknown(view);
                Marshal.Release(view);
                Marshal.Release(data);
                ErrorHandler.ThrowOnFailure(((IVsPersistDocData)pane).LoadDocData(fileName));
                window.Controls.Add((Control)pane.Window);
            }
            else
            {
                window.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, Text = File.ReadAllText(fileName) });
            }
            window.Controls[0].Dock = DockStyle.Fill;
            window.Show();
            Record();
            return new DocumentModel(Dte, fileName, window).ActiveWindow;
        }

        /// <summary>
        /// Gets the editor factory registered for an extension (through a package's
        /// ProvideEditorExtension), or null when there is none.
        /// </summary>
        private IVsEditorFactory EditorFor(string extension)
        {
            foreach (ProvideEditorExtensionAttribute registration in _packages.SelectMany(p => p.GetType().GetCustomAttributes<ProvideEditorExtensionAttribute>()))
            {
                if (string.Equals(registration.Extension, extension, StringComparison.OrdinalIgnoreCase))
                {
                    return _editors.Values.Where(e => e.Key == registration.Factory).Select(e => e.Value).FirstOrDefault();
                }
            }
            return null;
        }

        /// <summary>
        /// Runs an item's custom tool as the IDE does when the item is saved: the generator its
        /// Generator property names (a class of a loaded package's assembly) is made, sited on the
        /// IDE, asked for its output's extension and run on the file; its output is written beside
        /// the item and added to the project. A generator that fails writes nothing.
        /// </summary>
        /// <returns>Whether the generator succeeded.</returns>
        public bool RunCustomTool(string path)
        {
            ProjectItemModel item = (ProjectItemModel)Dte.Solution.Find(path);
            Type type = _packages.SelectMany(p => Types(p.GetType().Assembly)).First(t => t.Name == item.Generator && typeof(IVsSingleFileGenerator).IsAssignableFrom(t));
            IVsSingleFileGenerator generator = (IVsSingleFileGenerator)Activator.CreateInstance(type, true);
            ((IObjectWithSite)generator).SetSite(this);
            Transcript.Add("custom tool: " + item.Generator + ": " + item.Name);
            string extension;
            IntPtr[] output = new IntPtr[1];
            uint size;
            int result = generator.DefaultExtension(out extension);
            if (ErrorHandler.Succeeded(result))
            {
                result = generator.Generate(path, File.ReadAllText(path), (string)item.ContainingProject.Properties.Item("DefaultNamespace").Value, output, out size, null);
                if (ErrorHandler.Succeeded(result))
                {
                    byte[] bytes = new byte[size];
                    Marshal.Copy(output[0], bytes, 0, bytes.Length);
                    Marshal.FreeCoTaskMem(output[0]);
                    File.WriteAllBytes(Path.ChangeExtension(path, extension), bytes);
                    item.ContainingProject.ProjectItems.AddFromFile(Path.ChangeExtension(path, extension));
                }
            }
            Record();
            if (ErrorHandler.Failed(result))
            {
                Transcript.Add("custom tool failed: 0x" + result.ToString("X8"));
            }
            return ErrorHandler.Succeeded(result);
        }

        /// <summary>
        /// Uses a template as the IDE does: the wizard its WizardExtension names (a class of a
        /// loaded package's assembly) is made and told the run started, with the IDE's automation
        /// object, the template's replacements and its WizardData as custom parameters; unless it
        /// cancels or backs out, it is told the run finished.
        /// </summary>
        /// <returns>Whether the template ran to its end.</returns>
        public bool RunTemplate(string wizardClass, Microsoft.VisualStudio.TemplateWizard.WizardRunKind runKind, Dictionary<string, string> replacements, params object[] customParams)
        {
            Type type = _packages.Select(p => p.GetType().Assembly.GetType(wizardClass, false)).First(t => t != null);
            Microsoft.VisualStudio.TemplateWizard.IWizard wizard = (Microsoft.VisualStudio.TemplateWizard.IWizard)Activator.CreateInstance(type);
            Transcript.Add("template: " + wizardClass);
            try
            {
                wizard.RunStarted(Dte, replacements, runKind, customParams);
            }
            catch (Exception e) when (e is Microsoft.VisualStudio.TemplateWizard.WizardCancelledException || e is Microsoft.VisualStudio.TemplateWizard.WizardBackoutException)
            {
                Transcript.Add("template " + (e is Microsoft.VisualStudio.TemplateWizard.WizardCancelledException ? "cancelled" : "backed out"));
                return false;
            }
            wizard.RunFinished();
            return true;
        }

        /// <summary>
        /// Begins the IDE's shutdown: the packages hear of it, then they are closed.
        /// </summary>
        public void Dispose()
        {
            Dte.Events.RaiseBeginShutdown(this);
            foreach (IVsPackage package in Enumerable.Reverse(_packages))
            {
                package.Close();
            }
            _packages.Clear();
            Record();
            Application.Idle -= AnswerDialog;
            MainWindow.Dispose();
            // The next IDE in this process sites its packages on a provider of its own.
            Microsoft.VisualStudio.Shell.ServiceProvider.GlobalProvider.Dispose();
        }

        /// <summary>
        /// Adds to the transcript what the programs the commands started, the web sites and the event
        /// log were told since the last time.
        /// </summary>
        private void Record()
        {
            Transcript.AddRange(Machine.TakeRecords());
        }

        #region IServiceProvider

        int IOleServiceProvider.QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
            foreach (KeyValuePair<Guid, IOleServiceProvider> proffered in _proffered.Values)
            {
                if (proffered.Key == guidService)
                {
                    return proffered.Value.QueryService(ref guidService, ref riid, out ppvObject);
                }
            }
            object service;
            if (!_services.TryGetValue(guidService, out service))
            {
                return VSConstants.E_NOINTERFACE;
            }
            IntPtr unknown = Marshal.GetIUnknownForObject(service);
            if (riid == VSConstants.IID_IUnknown)
            {
                ppvObject = unknown;
                return VSConstants.S_OK;
            }
            int hr = Marshal.QueryInterface(unknown, ref riid, out ppvObject);
            Marshal.Release(unknown);
            return hr;
        }

        #endregion

        #region IProfferService

        int IProfferService.ProfferService(ref Guid rguidService, IOleServiceProvider psp, out uint pdwCookie)
        {
            pdwCookie = ++_nextCookie;
            _proffered[pdwCookie] = new KeyValuePair<Guid, IOleServiceProvider>(rguidService, psp);
            return VSConstants.S_OK;
        }

        int IProfferService.RevokeService(uint dwCookie)
        {
            return _proffered.Remove(dwCookie) ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        #endregion

        /// <summary>
        /// Answers the modal dialog a package shows, as its user would: with its accept button, else
        /// with OK. What it said goes to the transcript.
        /// </summary>
        private void AnswerDialog(object sender, EventArgs e)
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
            if (dialog == null)
            {
                return;
            }
            // A message box draws its message instead of holding it in a control.
            PropertyInfo message = dialog.GetType().GetProperty("UIAMessage", BindingFlags.Instance | BindingFlags.NonPublic);
            string text = message != null ? (string)message.GetValue(dialog) : string.Join(" | ", Texts(dialog.Controls));
            Transcript.Add("dialog: " + dialog.Text + ": " + text);
            if (dialog.AcceptButton != null)
            {
                dialog.AcceptButton.PerformClick();
            }
            else
            {
                dialog.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Gets the texts a dialog's user sees: those of the controls inside its client area, buttons
        /// aside, each on one line.
        /// </summary>
        private static IEnumerable<string> Texts(Control.ControlCollection controls)
        {
            foreach (Control control in controls.Cast<Control>().OrderBy(c => c.Top).ThenBy(c => c.Left))
            {
                if (!control.Visible || !control.Parent.ClientRectangle.IntersectsWith(control.Bounds))
                {
                    continue;
                }
                if (!(control is ButtonBase) && !string.IsNullOrWhiteSpace(control.Text))
                {
                    yield return string.Join(" ", control.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)).Trim();
                }
                foreach (string text in Texts(control.Controls))
                {
                    yield return text;
                }
            }
        }
    }
}
