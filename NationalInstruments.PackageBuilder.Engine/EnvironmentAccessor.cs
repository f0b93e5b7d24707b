using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Facts about the running process, from System.Environment.
    /// </summary>
    public class EnvironmentAccessor : IEnvironmentAccessor
    {
        public bool Is64BitProcess => Environment.Is64BitProcess;
    }
}
