using System.IO;

namespace NationalInstruments.MeasurementStudio.AssistantFramework
{
    /// <summary>
    /// What an assistant file holds: a task of its own, or a reference to a task kept by the
    /// hardware configuration program.
    /// </summary>
    public enum MxbType
    {
        LocalMxb,
        MaxTask
    }

    /// <summary>
    /// An assistant (.mxb) file: the task's saved state as the task runtime wrote it.
    /// </summary>
    public sealed class MxbFile
    {
        private byte[] _blob;

        private MxbFile(byte[] blob)
        {
            _blob = blob;
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        public static MxbFile CreateFromFile(string fileName)
        {
            ParameterCheck.ValidateFileExists(fileName, "fileName");
            return new MxbFile(File.ReadAllBytes(fileName));
        }

        /// <summary>
        /// Gets what the file holds; a file read from disk holds its own task.
        /// </summary>
        public MxbType Type
        {
            get { return MxbType.LocalMxb; }
        }

        /// <summary>
        /// Gets the name of the referenced task; empty for a file that holds its own.
        /// </summary>
        public string MaxTaskName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the task's saved state.
        /// </summary>
        public byte[] GetBlob()
        {
            return (byte[])_blob.Clone();
        }

        /// <summary>
        /// Replaces the task's saved state.
        /// </summary>
        public void SetBlob(byte[] blob)
        {
            ParameterCheck.ValidateNotNull(blob, "blob");
            _blob = (byte[])blob.Clone();
        }

        public void WriteFile(string fileName)
        {
            ParameterCheck.ValidateNotEmpty(fileName, "fileName");
            File.WriteAllBytes(fileName, _blob);
        }
    }
}
