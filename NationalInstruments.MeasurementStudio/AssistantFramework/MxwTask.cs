using System;

namespace NationalInstruments.MeasurementStudio.AssistantFramework
{
    /// <summary>
    /// A task of an assistant file, run and edited by the hardware configuration program's task
    /// runtime in a window it hosts, and turned by it into code recipes. That runtime is not part of
    /// this code base: where it is not installed, a task cannot be made, and every member reports
    /// that it is missing.
    /// </summary>
    public sealed class MxwTask : IDisposable
    {
        private MxwTask()
        {
        }

        /// <summary>
        /// Makes the task of the file; throws an MStudioException when the task runtime is not
        /// installed.
        /// </summary>
        public static MxwTask CreateFromMxbFile(MxbFile mxbFile)
        {
            ParameterCheck.ValidateNotNull(mxbFile, "mxbFile");
            throw RuntimeNotInstalled();
        }

        /// <summary>
        /// Gets whether the task has no unsaved changes.
        /// </summary>
        public bool Clean
        {
            get { throw RuntimeNotInstalled(); }
        }

        /// <summary>
        /// Gets the style (one of TaskStyle's) the task is in.
        /// </summary>
        public Guid ActiveStyleId
        {
            get { throw RuntimeNotInstalled(); }
        }

        /// <summary>
        /// Gets the window the task runtime shows the task in.
        /// </summary>
        public HostedWindow HostedWindow
        {
            get { throw RuntimeNotInstalled(); }
        }

        /// <summary>
        /// Shows the task for editing in a window parented to the given one.
        /// </summary>
        public void Edit(IntPtr parentWindow, bool visible, bool modal, bool readOnly)
        {
            throw RuntimeNotInstalled();
        }

        public void WaitForExecutionComplete(int timeout)
        {
            throw RuntimeNotInstalled();
        }

        /// <summary>
        /// Commits the edited task; force commits without asking the user.
        /// </summary>
        public bool Commit(bool force)
        {
            throw RuntimeNotInstalled();
        }

        /// <summary>
        /// Gets the task's saved state.
        /// </summary>
        public byte[] GetBlob()
        {
            throw RuntimeNotInstalled();
        }

        /// <summary>
        /// Gets the code recipe of the task in a code style (one of CodeStyle's).
        /// </summary>
        public Recipe GetRecipe(Guid codeStyleId)
        {
            throw RuntimeNotInstalled();
        }

        /// <summary>
        /// Gets the example code recipe of the task in a code style (one of CodeStyle's).
        /// </summary>
        public ExampleCodeRecipe GetExampleCodeRecipe(Guid codeStyleId)
        {
            throw RuntimeNotInstalled();
        }

        /// <summary>
        /// Releases a recipe the task gave.
        /// </summary>
        public void CleanupRecipe(Recipe recipe)
        {
            throw RuntimeNotInstalled();
        }

        public void Dispose()
        {
        }

        private static MStudioException RuntimeNotInstalled()
        {
            return new MStudioException(PublicResources.TaskRuntimeNotInstalled, PublicResources.RepairOrReinstallMeasurementStudio, Interfaces80.ErrorType.InstallationError);
        }
    }

    /// <summary>
    /// A code recipe of a task: the task runtime's description of the code to generate.
    /// </summary>
    public class Recipe
    {
        private readonly IntPtr _recipePtr;
        private readonly System.Collections.Generic.Dictionary<Guid, string> _libraries;

        public Recipe(IntPtr recipePtr, System.Collections.Generic.Dictionary<Guid, string> libraries)
        {
            ParameterCheck.ValidateNotZero(recipePtr, "recipePtr");
            ParameterCheck.ValidateNotNull(libraries, "libraries");
            _recipePtr = recipePtr;
            _libraries = libraries;
        }

        /// <summary>
        /// Gets the runtime's recipe, handed on to the code templates.
        /// </summary>
        public IntPtr RecipePtr
        {
            get { return _recipePtr; }
        }

        /// <summary>
        /// Gets the code template of a task style; throws when the recipe has none for it.
        /// </summary>
        public string GetLibrary(Guid taskStyleId)
        {
            return _libraries[taskStyleId];
        }
    }

    /// <summary>
    /// An example code recipe of a task.
    /// </summary>
    public class ExampleCodeRecipe : Recipe
    {
        private readonly System.Collections.Hashtable _info;

        public ExampleCodeRecipe(IntPtr recipePtr, System.Collections.Generic.Dictionary<Guid, string> libraries, System.Collections.Hashtable info)
            : base(recipePtr, libraries)
        {
            ParameterCheck.ValidateNotNull(info, "info");
            _info = info;
        }

        /// <summary>
        /// Gets the example's values, handed on to the code templates.
        /// </summary>
        public System.Collections.Hashtable GetExampleCodeRecipeInfo()
        {
            return _info;
        }
    }

    /// <summary>
    /// A window of the task runtime shown inside an editor.
    /// </summary>
    public sealed class HostedWindow
    {
        private readonly IntPtr _handle;

        public HostedWindow(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Places the window in its parent.
        /// </summary>
        public void Move(int top, int left, int width, int height)
        {
            Win32.NativeMethods.MoveWindow(_handle, left, top, width, height, true);
        }
    }
}
