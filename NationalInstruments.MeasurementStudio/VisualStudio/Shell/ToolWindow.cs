using System;
using System.Windows.Forms;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// Base of a tool window whose user interface is a Windows Forms control that the derived
    /// class makes on first use.
    /// </summary>
    public abstract class ToolWindow : Microsoft.VisualStudio.Shell.ToolWindowPane
    {
        private UserControl _control;
        private bool _disposed;

        /// <summary>
        /// Makes the window's control.
        /// </summary>
        public abstract UserControl CreateControl();

        /// <summary>
        /// Gets the window's control, made through CreateControl when first read.
        /// </summary>
        public UserControl Control
        {
            get
            {
                if (_control == null)
                {
                    _control = CreateControl();
                }
                return _control;
            }
        }

        public override IWin32Window Window
        {
            get { return Control; }
        }

        /// <summary>
        /// Gets whether the window has been disposed.
        /// </summary>
        public bool Disposed
        {
            get { return _disposed; }
        }

        protected void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
            _disposed = true;
            base.Dispose(disposing);
        }
    }
}
