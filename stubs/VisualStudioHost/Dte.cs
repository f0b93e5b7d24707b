// Stand-in for the IDE's automation model (EnvDTE's DTE): its main window, events, item operations,
// solution and solution explorer. Only the members the packages call do work; the others throw
// NotImplementedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;

namespace VisualStudioHost
{
    /// <summary>
    /// The IDE's automation object.
    /// </summary>
    public sealed class Dte : DTE2, DTE, Microsoft.VisualStudio.OLE.Interop.IServiceProvider
    {
        internal Dte(Host host, string solutionFolder)
        {
            Host = host;
            MainWindow = new FormWindow(this, host.MainWindow);
            Events = new DteEvents();
            ItemOperations = new Operations(this);
            Solution = new SolutionModel(this, solutionFolder);
            ToolWindows = new Explorer(this);
        }

        internal Host Host { get; }

        public Window MainWindow { get; }

        public DteEvents Events { get; }

        Events DTE.Events
        {
            get { return Events; }
        }

        Events DTE2.Events
        {
            get { return Events; }
        }

        public ItemOperations ItemOperations { get; }

        public SolutionModel Solution { get; }

        Solution DTE.Solution
        {
            get { return Solution; }
        }

        Solution DTE2.Solution
        {
            get { return Solution; }
        }

        public ToolWindows ToolWindows { get; }

        /// <summary>
        /// Gets the open documents, the one opened or activated last at the end.
        /// </summary>
        public DocumentsModel Documents { get; } = new DocumentsModel();

        Documents DTE.Documents
        {
            get { return Documents; }
        }

        Documents DTE2.Documents
        {
            get { return Documents; }
        }

        /// <summary>
        /// Gets the document opened or activated last, while it is open; null when none is.
        /// </summary>
        public Document ActiveDocument
        {
            // The document counts as active because of its place at the end of Documents, which
            // Activate and the constructor of DocumentModel keep up; in the IDE the active
            // document follows the window that has the focus.
            get { return Documents.Elements.LastOrDefault(); }
        }

        /// <summary>
        /// Gets the projects of the solution explorer's selection.
        /// </summary>
        public object ActiveSolutionProjects
        {
            get { return ((Explorer)ToolWindows).SelectedProjects; }
        }

        public DTE DTE
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a service of the IDE: the automation object is also its service provider.
        /// </summary>
        int Microsoft.VisualStudio.OLE.Interop.IServiceProvider.QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            return ((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)Host).QueryService(ref guidService, ref riid, out ppvObject);
        }

        public string Name => throw new NotImplementedException();
        public string FileName => throw new NotImplementedException();
        /// <summary>
        /// Gets the IDE's version.
        /// </summary>
        public string Version
        {
            // A fixed value in this stub, unlike the IDE, where DTE.Version reports the version of
            // the IDE that is running.
            get { return "17.0"; }
        }

        public object CommandBars => throw new NotImplementedException();
        public EnvDTE.Windows Windows => throw new NotImplementedException();
        public AddIns AddIns => throw new NotImplementedException();
        public Window ActiveWindow => throw new NotImplementedException();
        public vsDisplay DisplayMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Commands Commands => throw new NotImplementedException();
        public Properties get_Properties(string Category, string Page) => throw new NotImplementedException();
        public SelectedItems SelectedItems => throw new NotImplementedException();
        public string CommandLineArguments => throw new NotImplementedException();
        public bool get_IsOpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public int LocaleID => throw new NotImplementedException();
        public WindowConfigurations WindowConfigurations => throw new NotImplementedException();
        public Globals Globals => throw new NotImplementedException();
        public StatusBar StatusBar => throw new NotImplementedException();
        public string FullName => throw new NotImplementedException();
        public bool UserControl { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ObjectExtenders ObjectExtenders => throw new NotImplementedException();
        public Find Find => throw new NotImplementedException();
        public vsIDEMode Mode => throw new NotImplementedException();
        public UndoContext UndoContext => throw new NotImplementedException();
        public Macros Macros => throw new NotImplementedException();
        public DTE MacrosIDE => throw new NotImplementedException();
        public string RegistryRoot => throw new NotImplementedException();
        public ContextAttributes ContextAttributes => throw new NotImplementedException();
        public SourceControl SourceControl => throw new NotImplementedException();
        public bool SuppressUI { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Debugger Debugger => throw new NotImplementedException();
        public string Edition => throw new NotImplementedException();
        public void Quit() => throw new NotImplementedException();
        public Window OpenFile(string ViewKind, string FileName) => throw new NotImplementedException();
        public void ExecuteCommand(string CommandName, string CommandArgs) => throw new NotImplementedException();
        public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) => throw new NotImplementedException();
        public string SatelliteDllPath(string Path, string Name) => throw new NotImplementedException();
        public uint GetThemeColor(vsThemeColors Element) => throw new NotImplementedException();
        public DTE Application => throw new NotImplementedException();
        public object GetObject(string Name) => throw new NotImplementedException();
    }

    /// <summary>
    /// The IDE's events: those of its start-up and shutdown, and those of the projects' items.
    /// </summary>
    public sealed class DteEvents : Events, DTEEvents
    {
        public event _dispDTEEvents_OnStartupCompleteEventHandler OnStartupComplete;

        public event _dispDTEEvents_OnBeginShutdownEventHandler OnBeginShutdown;

        public DTEEvents DTEEvents
        {
            get { return this; }
        }

        internal void RaiseStartupComplete(Host host)
        {
            Raise(host, "startup complete", OnStartupComplete);
        }

        internal void RaiseBeginShutdown(Host host)
        {
            Raise(host, "begin shutdown", OnBeginShutdown);
        }

        /// <summary>
        /// Tells each handler in turn; as with the IDE's COM events, a handler that throws does not
        /// keep the others from hearing of it.
        /// </summary>
        private static void Raise(Host host, string name, Delegate handlers)
        {
            // Each event is written to the host's transcript before any handler hears of it, so
            // the transcript keeps the order of events even when a handler fails; the IDE keeps no
            // such record.
            host.Transcript.Add(name);
            Tell(host, name, handlers);
        }

        /// <summary>
        /// Tells each handler in turn what happened; one that throws is noted in the transcript.
        /// </summary>
        internal static void Tell(Host host, string name, Delegate handlers, params object[] args)
        {
            foreach (Delegate handler in handlers == null ? new Delegate[0] : handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    // Only an exception thrown inside a handler arrives wrapped in
                    // TargetInvocationException; a handler whose parameters do not match args
                    // makes DynamicInvoke throw something else, which is not caught here.
                    host.Transcript.Add(name + " handler failed: " + e.InnerException.Message);
                }
            }
        }

        public CommandBarEvents get_CommandBarEvents(object CommandBarControl) => throw new NotImplementedException();
        public CommandEvents get_CommandEvents(string Guid, int ID) => throw new NotImplementedException();
        public SelectionEvents SelectionEvents => throw new NotImplementedException();
        public SolutionEvents SolutionEvents => throw new NotImplementedException();
        public BuildEvents BuildEvents => throw new NotImplementedException();
        public WindowEvents get_WindowEvents(Window WindowFilter) => throw new NotImplementedException();
        public OutputWindowEvents get_OutputWindowEvents(string Pane) => throw new NotImplementedException();
        public FindEvents FindEvents => throw new NotImplementedException();
        public TaskListEvents get_TaskListEvents(string Filter) => throw new NotImplementedException();
        public DocumentEvents get_DocumentEvents(Document Document) => throw new NotImplementedException();
        public ProjectItemsEvents SolutionItemsEvents => throw new NotImplementedException();
        public ProjectItemsEvents MiscFilesEvents => throw new NotImplementedException();
        public DebuggerEvents DebuggerEvents => throw new NotImplementedException();
        public TextEditorEvents get_TextEditorEvents(TextDocument TextDocumentFilter) => throw new NotImplementedException();
        /// <summary>
        /// Gets the item events of the C# ("CSharpProjectItemsEvents") or Visual Basic
        /// ("VBProjectItemsEvents") projects.
        /// </summary>
        public object GetObject(string Name)
        {
            return ItemsEventsOf(Name == "VBProjectItemsEvents" ? ProjectFile.VisualBasicKind : Name == "CSharpProjectItemsEvents" ? ProjectFile.CSharpKind : null);
        }

        /// <summary>
        /// Gets the item events of the projects of a kind.
        /// </summary>
        internal ItemsEvents ItemsEventsOf(string kind)
        {
            if (kind == null)
            {
                throw new ArgumentException("The IDE has no such events object.");
            }
            ItemsEvents events;
            if (!_itemsEvents.TryGetValue(kind, out events))
            {
                _itemsEvents[kind] = events = new ItemsEvents();
            }
            return events;
        }

        private readonly System.Collections.Generic.Dictionary<string, ItemsEvents> _itemsEvents = new System.Collections.Generic.Dictionary<string, ItemsEvents>();

        public event _dispDTEEvents_ModeChangedEventHandler ModeChanged { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
        public event _dispDTEEvents_OnMacrosRuntimeResetEventHandler OnMacrosRuntimeReset { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }
    }

    /// <summary>
    /// The IDE's item operations: opening a web page or a file.
    /// </summary>
    internal sealed class Operations : ItemOperations
    {
        private readonly Dte _dte;

        public Operations(Dte dte)
        {
            _dte = dte;
        }

        public DTE DTE
        {
            get { return _dte; }
        }

        /// <summary>
        /// Notes the page to show in the IDE's web browser, which is not here.
        /// </summary>
        public Window Navigate(string URL, vsNavigateOptions Options)
        {
            // In this stub nothing is shown and null is returned, unlike the IDE, where Navigate
            // opens the page in its web browser and returns the window that shows it.
            _dte.Host.Transcript.Add("navigate: " + URL);
            return null;
        }

        public Window OpenFile(string FileName, string ViewKind)
        {
            return _dte.Host.OpenDocument(FileName);
        }

        public DTE Parent => throw new NotImplementedException();
        public vsPromptResult PromptToSave => throw new NotImplementedException();
        public Window NewFile(string Item, string Name, string ViewKind) => throw new NotImplementedException();
        public bool IsFileOpen(string FileName, string ViewKind) => throw new NotImplementedException();
        public ProjectItem AddExistingItem(string FileName) => throw new NotImplementedException();
        public ProjectItem AddNewItem(string Item, string Name) => throw new NotImplementedException();
    }

    /// <summary>
    /// A window of the IDE shown in a form: its main window or a document's.
    /// </summary>
    public sealed class FormWindow : Window
    {
        private readonly Dte _dte;
        private readonly System.Windows.Forms.Form _form;

        internal FormWindow(Dte dte, System.Windows.Forms.Form form)
        {
            _dte = dte;
            _form = form;
        }

        /// <summary>
        /// Gets the document the window shows; null for the main window.
        /// </summary>
        public Document Document { get; internal set; }

        public DTE DTE
        {
            get { return _dte; }
        }

        public bool Visible
        {
            get { return _form.Visible; }
            set { _form.Visible = value; }
        }

        public IntPtr HWnd
        {
            get { return _form.Handle; }
        }

        public string Caption
        {
            get { return _form.Text; }
            set { _form.Text = value; }
        }

        /// <summary>
        /// Moves the focus to the window, which activates it.
        /// </summary>
        public void SetFocus()
        {
            Activate();
        }

        /// <summary>
        /// Closes the window, with its document; the document's text is written first if asked.
        /// </summary>
        public void Close(vsSaveChanges SaveChanges)
        {
            // In this stub vsSaveChangesPrompt saves nothing and asks nothing, the same as
            // vsSaveChangesNo, unlike the IDE, which asks the user whether to save.
            if (Document != null && SaveChanges == vsSaveChanges.vsSaveChangesYes)
            {
                Document.Save(null);
            }
            _form.Close();
        }

        public void Activate()
        {
            _form.Activate();
            if (Document != null)
            {
                _dte.Documents.Activate((DocumentModel)Document);
            }
            _dte.Host.Transcript.Add("window activated: " + _form.Text);
        }

        public EnvDTE.Windows Collection => throw new NotImplementedException();
        public int Left { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Top { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Width { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int Height { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public vsWindowState WindowState { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public vsWindowType Type => throw new NotImplementedException();
        public LinkedWindows LinkedWindows => throw new NotImplementedException();
        public Window LinkedWindowFrame => throw new NotImplementedException();
        public string Kind => throw new NotImplementedException();
        public string ObjectKind => throw new NotImplementedException();
        public object Object => throw new NotImplementedException();
        public object get_DocumentData(string bstrWhichData) => throw new NotImplementedException();
        public ProjectItem ProjectItem => throw new NotImplementedException();
        public Project Project => throw new NotImplementedException();
        public object Selection => throw new NotImplementedException();
        public bool Linkable { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsFloating { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool AutoHides { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ContextAttributes ContextAttributes => throw new NotImplementedException();
        public void SetKind(vsWindowType eKind) => throw new NotImplementedException();
        public void Detach() => throw new NotImplementedException();
        public void Attach(IntPtr lWindowHandle) => throw new NotImplementedException();
        public void SetSelectionContainer(ref object[] Objects) => throw new NotImplementedException();
        public void SetTabPicture(object Picture) => throw new NotImplementedException();
    }

    /// <summary>
    /// The documents open in the IDE.
    /// </summary>
    public sealed class DocumentsModel : ModelCollection<DocumentModel>, Documents
    {
        internal DocumentsModel()
            : base(d => d.Name)
        {
        }

        public Document Item(object index)
        {
            return Pick(index);
        }

        internal void Activate(DocumentModel document)
        {
            // Moving the document to the end is what makes it the ActiveDocument. A document that
            // is not in the list is simply appended.
            Elements.Remove(document);
            Elements.Add(document);
        }

        public Document Add(string Kind) => throw new NotImplementedException();
        public void CloseAll(vsSaveChanges Save) => throw new NotImplementedException();
        public void SaveAll() => throw new NotImplementedException();
        public Document Open(string PathName, string Kind, bool ReadOnly) => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public DTE Parent => throw new NotImplementedException();
    }

    /// <summary>
    /// A document open in a window of the IDE; it is closed with its window.
    /// </summary>
    public sealed class DocumentModel : Document
    {
        private readonly FormWindow _window;

        internal DocumentModel(Dte dte, string fullName, System.Windows.Forms.Form form)
        {
            FullName = System.IO.Path.GetFullPath(fullName);
            _window = new FormWindow(dte, form) { Document = this };
            dte.Documents.Elements.Add(this);
            // The document leaves the list only when its form closes, so closing the window
            // through Close removes it as well.
            form.FormClosed += (sender, e) => dte.Documents.Elements.Remove(this);
        }

        public string FullName { get; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(FullName); }
        }

        public string Path
        {
            get { return System.IO.Path.GetDirectoryName(FullName) + System.IO.Path.DirectorySeparatorChar; }
        }

        public bool ReadOnly
        {
            get { return (System.IO.File.GetAttributes(FullName) & System.IO.FileAttributes.ReadOnly) != 0; }
            set { throw new NotImplementedException(); }
        }

        public Window ActiveWindow
        {
            get { return _window; }
        }

        /// <summary>
        /// Gets the document's text model ("TextDocument"), its text read when first asked for.
        /// </summary>
        public object Object(string ModelKind)
        {
            if (ModelKind != "TextDocument")
            {
                throw new ArgumentException("The document has no model " + ModelKind + ".");
            }
            // The file is read once, on the first request, and later changes to the file on disk
            // are not seen by this buffer.
            return _buffer ?? (_buffer = new TextBuffer(System.IO.File.ReadAllText(FullName)));
        }

        /// <summary>
        /// Gets the selection in the document's text.
        /// </summary>
        public object Selection
        {
            get { return ((TextDocument)Object("TextDocument")).Selection; }
        }

        /// <summary>
        /// Writes the document's text to its file, when it has been read.
        /// </summary>
        public vsSaveStatus Save(string FileName)
        {
            // The text is written only once Object has read it. When it was never asked for, the
            // file is left as it is and success is still reported. A failing write throws instead
            // of giving a failed vsSaveStatus.
            if (_buffer != null)
            {
                System.IO.File.WriteAllText(string.IsNullOrEmpty(FileName) ? FullName : FileName, _buffer.Text);
            }
            return vsSaveStatus.vsSaveSucceeded;
        }

        private TextBuffer _buffer;

        public string Kind => throw new NotImplementedException();
        public bool Saved { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public EnvDTE.Windows Windows => throw new NotImplementedException();
        public ProjectItem ProjectItem => throw new NotImplementedException();
        public object get_Extender(string ExtenderName) => throw new NotImplementedException();
        public object ExtenderNames => throw new NotImplementedException();
        public string ExtenderCATID => throw new NotImplementedException();
        public int IndentSize => throw new NotImplementedException();
        public string Language { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int TabSize => throw new NotImplementedException();
        public string Type => throw new NotImplementedException();
        public void Close(vsSaveChanges Save) => throw new NotImplementedException();
        public Window NewWindow() => throw new NotImplementedException();
        public bool Redo() => throw new NotImplementedException();
        public bool Undo() => throw new NotImplementedException();
        public void PrintOut() => throw new NotImplementedException();
        public void ClearBookmarks() => throw new NotImplementedException();
        public bool MarkText(string Pattern, int Flags) => throw new NotImplementedException();
        public bool ReplaceText(string FindText, string ReplaceText, int Flags) => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public Documents Collection => throw new NotImplementedException();
        public void Activate() => throw new NotImplementedException();
    }
}
