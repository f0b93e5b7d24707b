// Stand-in for the VI runtime's call of one support VI (LVSupportVI): it runs the VIs the support code
// calls, chosen by the VI's file name, and computes each output from the call's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// One support VI, opened from its path in a runtime session. Call passes the input's members
    /// to the VI by name and writes the VI's results into the output's members of the same name.
    /// </summary>
    public sealed class LVSupportVI : IDisposable
    {
        private const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly string _viPath;
        private readonly LVInterop _lvInterop;

        public LVSupportVI(string viPath, LVInterop lvInterop)
        {
            _viPath = viPath;
            _lvInterop = lvInterop;
        }

        public void Call<TIn, TOut>(TIn input, out TOut output)
        {
            // The runtime loads the VI from disk for each call.
            if (!File.Exists(_viPath))
            {
                throw new FileNotFoundException($"The VI was not found: '{_viPath}'.", _viPath);
            }

            output = (TOut)Activator.CreateInstance(typeof(TOut), true);
            foreach (var result in Run(Path.GetFileName(_viPath), input))
            {
                SetMember(output, result.Key, result.Value);
            }
        }

        private IDictionary<string, object> Run(string viName, object input)
        {
            switch (viName)
            {
                case "GetDependenciesOfProject.vi":
                    return GetDependenciesOfProject((string)GetMember(input, "ProjectPath"));
                case "GetLVVersionsOfVIs.vi":
                    return new Dictionary<string, object>
                    {
                        ["VersionInfo"] = ((string[])GetMember(input, "VIPaths"))
                            .Select(path => new Dictionary<string, object> { ["Path"] = path, ["Version"] = _lvInterop.Version.ToString() })
                            .ToArray()
                    };
                case "AnalyzeDistribution.vi":
                    return new Dictionary<string, object> { ["AnalysisErrorsAndWarnings"] = AnalyzeDistribution(input) };
                case "AbortDistribution.vi":
                    _lvInterop.AbortRequested = true;
                    return new Dictionary<string, object>();
                case "ResetAbortDistribution.vi":
                    _lvInterop.AbortRequested = false;
                    return new Dictionary<string, object>();
                default:
                    throw new NotSupportedException($"The runtime stand-in does not run {viName}.");
            }
        }

        /// <summary>
        /// Lists the items of the project file that point at a file (their URL, relative to the
        /// project's folder), with their place in the project tree ("My Computer/Folder/Name.vi").
        /// </summary>
        private static IDictionary<string, object> GetDependenciesOfProject(string projectPath)
        {
            var projectDirectory = Path.GetDirectoryName(Path.GetFullPath(projectPath));
            var items = XDocument.Load(projectPath).Descendants("Item").Where(item => item.Attribute("URL") != null).ToList();
            return new Dictionary<string, object>
            {
                ["VISourcePaths"] = items.Select(item => Path.GetFullPath(Path.Combine(projectDirectory, (string)item.Attribute("URL")))).ToArray(),
                ["VIPathsInProject"] = items.Select(item => string.Join("/", item.AncestorsAndSelf("Item").Reverse().Select(i => (string)i.Attribute("Name")))).ToArray()
            };
        }

        /// <summary>
        /// Reports each project item and loose VI whose source file is missing.
        /// </summary>
        private static string[] AnalyzeDistribution(object input)
        {
            var projectItems = ((IEnumerable)GetMember(input, "LVProjects")).Cast<object>()
                .SelectMany(project => ((IEnumerable)GetMember(project, "ProjectItems")).Cast<object>());
            var looseVIs = ((IEnumerable)GetMember(input, "LooseVIs")).Cast<object>();
            return projectItems.Concat(looseVIs)
                .Select(file => (string)GetMember(file, "SourcePath"))
                .Where(path => !File.Exists(path))
                .Select(path => $"File was not found: '{path}'.")
                .ToArray();
        }

        private static object GetMember(object target, string name)
        {
            var type = target.GetType();
            var property = type.GetProperty(name, AnyMember);
            return property != null ? property.GetValue(target) : type.GetField(name, AnyMember).GetValue(target);
        }

        /// <summary>
        /// Writes value into the member called name. Records (name/value sets) become instances of
        /// the member's element type.
        /// </summary>
        private static void SetMember(object target, string name, object value)
        {
            var type = target.GetType();
            var property = type.GetProperty(name, AnyMember);
            var field = property == null ? type.GetField(name, AnyMember) : null;
            var memberType = property?.PropertyType ?? field.FieldType;
            if (value is Dictionary<string, object>[] records)
            {
                var elementType = memberType.GetElementType();
                var array = Array.CreateInstance(elementType, records.Length);
                for (int i = 0; i < records.Length; i++)
                {
                    var element = Activator.CreateInstance(elementType, true);
                    foreach (var pair in records[i])
                    {
                        SetMember(element, pair.Key, pair.Value);
                    }
                    array.SetValue(element, i);
                }
                value = array;
            }
            if (property != null)
            {
                property.SetValue(target, value);
            }
            else
            {
                field.SetValue(target, value);
            }
        }

        public void Dispose()
        {
        }
    }
}
