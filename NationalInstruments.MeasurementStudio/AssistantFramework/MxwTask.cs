using System;

namespace NationalInstruments.MeasurementStudio.AssistantFramework
{
    /// <summary>
    /// A task of an assistant file, run and edited by the hardware configuration program's task
    /// runtime in a window it hosts. That runtime is not part of this code base: where it is not
    /// installed, a task cannot be made.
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
            throw new MStudioException(PublicResources.TaskRuntimeNotInstalled, PublicResources.RepairOrReinstallMeasurementStudio, Interfaces80.ErrorType.InstallationError);
        }

        /// <summary>
        /// Gets whether the task has no unsaved changes.
        /// </summary>
        public bool Clean
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the window the task runtime shows the task in.
        /// </summary>
        public HostedWindow HostedWindow
        {
            get { return null; }
        }

        /// <summary>
        /// Shows the task for editing in a window parented to the given one.
        /// </summary>
        public void Edit(IntPtr parentWindow, bool visible, bool modal, bool readOnly)
        {
            throw new ObjectDisposedException(GetType().Name);
        }

        public void WaitForExecutionComplete(int timeout)
        {
            throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Commits the edited task; force commits without asking the user.
        /// </summary>
        public bool Commit(bool force)
        {
            throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Gets the task's saved state.
        /// </summary>
        public byte[] GetBlob()
        {
            throw new ObjectDisposedException(GetType().Name);
        }

        public void Dispose()
        {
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
