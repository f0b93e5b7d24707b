/*
 * Tests the instrument-driver wizard end to end from files the tests write themselves. WriteDriver
 * lays out a binary function panel and a header in a per-test temporary folder,
 * Driver.LoadInstrumentDriver reads them, and Generate runs SimpleGenerator for C# or Visual
 * Basic. GenerateIviDriver adds a .sub file and collects soft failures through a static handler
 * that it removes afterwards. The other tests check warnings, refused files and the wizard's Next
 * button after Back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NationalInstruments.MeasurementStudio.WizardFramework;
using NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard;
using Xunit;
using DriverResources = NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Resources;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The instrument-driver wizard's job: read a function panel (.fp, with its .h beside it) and
    /// generate the wrapper class through CodeDom.
    /// </summary>
    public class InstrumentDriverTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's files apart; Dispose deletes the folder
        /// together with everything in it.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "vs006-driver-" + Guid.NewGuid().ToString("N"));

        public InstrumentDriverTests()
        {
            Directory.CreateDirectory(_directory);
        }

        public void Dispose()
        {
            Directory.Delete(_directory, true);
        }

        /// <summary>
        /// Writes a function panel for prefix "tkdmm" and a header beside it. A function is written
        /// "name" (no controls) or "name(in T)" / "name(out T)": one control of type T, a type name
        /// written into the type data or a bare type code.
        /// </summary>
        private string WriteDriver(string header, params string[] functions)
        {
            // Uses the version and signature the reader accepts; MalformedFunctionPanelsAreRefused
            // changes each one in turn to see the file refused.
            return WriteDriver(4, 0x73FE01BA, header, functions);
        }

        /// <summary>
        /// The file has, in this order, a 128-byte header, a window block with one 56-byte record
        /// per function, the named types, and then one 56-byte control record per function that has
        /// a control; offsets written early point forward into the later sections.
        /// </summary>
        private string WriteDriver(int version, uint signature, string header, params string[] functions)
        {
            const int headerSize = 128, blockHeaderSize = 12, functionSize = 56, controlSize = 56;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // The function panel stores numbers big-endian.
            Action<int> int32 = value => writer.Write(IPAddress.HostToNetworkOrder(value));
            Action<short> int16 = value => writer.Write(IPAddress.HostToNetworkOrder(value));
            // Strings go into fixed-width NUL-padded fields; PadRight never shortens a string, so
            // each value here must fit its size.
            Action<string, int> text = (value, size) => writer.Write(Encoding.ASCII.GetBytes(value.PadRight(size, '\0')));

            // Group 1 holds the name, group 2 holds in or out, and group 3 holds the type; a bare
            // name leaves groups 2 and 3 unmatched.
            List<Match> parsed = functions.Select(f => Regex.Match(f, @"^(\w+)(?:\((in|out) (\w+)\))?$")).ToList();
            // Only types starting with a letter get a type-table entry, once each: "26" stays a
            // raw code, while "af64" is listed.
            List<string> typeNames = parsed.Where(m => m.Groups[3].Success && !char.IsDigit(m.Groups[3].Value[0])).Select(m => m.Groups[3].Value).Distinct().ToList();
            int windowBytes = blockHeaderSize + functionSize * functions.Length;
            int typeOffset = headerSize + windowBytes;
            // For "reset", "self_test" and "fetch(out af64)", windowBytes is 12 + 3*56 = 180, the
            // types start at 128 + 180 = 308, and the controls start at 308 + 12 + 4 = 324.
            int controlOffset = typeOffset + typeNames.Sum(name => 12 + name.Length);

            int32((int)signature);
            int32(version);
            writer.Write(new byte[12]);
            int32(headerSize);                                                   // window offset
            int32(windowBytes);
            // -1 marks that there is no type table.
            int32(typeNames.Count == 0 ? -1 : typeOffset);
            int32(typeNames.Count);
            // With these 36 bytes plus the prefix, the name and the padding below, the header
            // comes to 4+4+12+4+4+4+4+36+9+3+41+3 = 128 bytes, which the window offset relies on.
            writer.Write(new byte[36]);
            text("tkdmm", 9);
            writer.Write(new byte[3]);
            text("Test multimeter", 41);
            writer.Write(new byte[3]);

            writer.Write(new byte[8]);
            int16((short)functions.Length);
            writer.Write(new byte[2]);
            foreach (Match function in parsed)
            {
                int32(-1);                                                       // no help
                // Points at this function's control record, or holds -1 when the function has
                // none.
                int32(function.Groups[2].Success ? controlOffset : -1);
                int16((short)(function.Groups[2].Success ? 1 : 0));
                writer.Write(new byte[14]);
                text(function.Groups[1].Value, 32);
                // The controls are written below in the same order, so advancing only past
                // functions that have a control keeps each offset on its own record.
                controlOffset += function.Groups[2].Success ? controlSize : 0;
            }
            for (int i = 0; i < typeNames.Count; i++)
            {
                int32(0);
                int16((short)typeNames[i].Length);
                // Named types get codes from 23 upward in listing order; the control records map
                // names back with the same 23 + index.
                int16((short)(23 + i));
                writer.Write(new byte[4]);
                text(typeNames[i], typeNames[i].Length);
            }
            foreach (Match function in parsed.Where(m => m.Groups[2].Success))
            {
                string type = function.Groups[3].Value;
                int32(-1);                                                       // no help
                writer.Write(new byte[4]);
                int16(0);                                                        // parameter number
                // A type that starts with a digit is written as its own number, so the reader has
                // to look that code up itself.
                int16((short)(char.IsDigit(type[0]) ? int.Parse(type) : 23 + typeNames.IndexOf(type)));
                writer.Write((byte)(function.Groups[2].Value == "out" ? ControlType.Output : ControlType.Input));
                writer.Write(new byte[7]);
                text("vi", 32);
                int32(0);                                                        // no default value
            }

            string path = Path.Combine(_directory, "tkdmm.fp");
            File.WriteAllBytes(path, stream.ToArray());
            File.WriteAllText(Path.ChangeExtension(path, ".h"), header);
            return path;
        }

        /// <summary>
        /// ClassName and Language are set after UpdateFromDriver, so whatever that call fills in,
        /// the class is named Tkdmm and the language is the one asked for.
        /// </summary>
        private static string Generate(Driver driver, GeneratorOptions.SupportedLanguage language)
        {
            GeneratorOptions options = new GeneratorOptions();
            options.UpdateFromDriver(driver);
            options.ClassName = "Tkdmm";
            options.Language = language;
            return SimpleGenerator.Generate(driver, options);
        }

        [Fact]
        public void FunctionPanelBecomesAWrapperClassThatCallsTheDriverDllInCSharpAndVisualBasic()
        {
            using (Driver driver = Driver.LoadInstrumentDriver(WriteDriver("#define TKDMM_MAX_RANGE 1000\n", "reset", "self_test", "fetch(out af64)")))
            {
                string code = Generate(driver, GeneratorOptions.SupportedLanguage.CSharp);
                string visualBasicCode = Generate(driver, GeneratorOptions.SupportedLanguage.VisualBasic);

                Assert.Equal("tkdmm", driver.Prefix);
                Assert.Contains("class Tkdmm", code);
                // The generated wrapper loads the prefix plus "_32.dll" and binds each function to
                // the prefix, an underscore and the function's name.
                Assert.Contains("\"tkdmm_32.dll\"", code);
                Assert.Contains("EntryPoint=\"tkdmm_reset\"", code);
                Assert.Contains("EntryPoint=\"tkdmm_self_test\"", code);
                Assert.Contains("Public Class Tkdmm", visualBasicCode);
                Assert.Contains("EntryPoint:=\"tkdmm_reset\"", visualBasicCode);
                Assert.Contains("Public Shared Sub reset()", visualBasicCode);
                // An array of a short-named type is passed as an array.
                Assert.Contains("fetch(double[] vi)", code);
            }

            // With GetErrorInfo and error_message but no GetError, the error thrown carries the codes
            // GetErrorInfo reads.
            using (Driver driver = Driver.LoadInstrumentDriver(WriteDriver("", "init(out ViSession)", "GetErrorInfo(in ViSession)", "error_message(in ViSession)")))
            {
                Assert.Contains("GetErrorInfo(handle, out primary, out secondary, elab);", Generate(driver, GeneratorOptions.SupportedLanguage.CSharp));
            }
        }

        private static readonly string[] IviFunctions = { "init(out ViSession)", "close(in ViSession)", "GetAttributeViInt32(in ViSession)" };

        /// <summary>
        /// This .sub line declares TKDMM_ATTR_RANGE as ViInt32; its id has to come from a header
        /// #define of the same name.
        /// </summary>
        private const string RangeAttribute = "ATTRIBUTE TKDMM_ATTR_RANGE ViInt32 - - RW Range\n";

        /// <summary>
        /// Loads an IVI driver (init, close and an attribute getter) with the header and, unless
        /// null, the .sub given, and generates its C# wrapper; returns the soft failures reported
        /// meanwhile.
        /// </summary>
        private List<string> GenerateIviDriver(string header, string sub, out string code)
        {
            string path = WriteDriver(header, IviFunctions);
            if (sub != null)
            {
                File.WriteAllText(Path.ChangeExtension(path, ".sub"), sub);
            }
            List<string> failures = new List<string>();
            // SoftFailure handlers are static, so the handler is removed in finally even when
            // loading or generating throws, and later tests do not collect into this list.
            SoftFailure.Failure handler = failure => failures.Add(failure.Description);
            SoftFailure.AddHandler(handler);
            try
            {
                using (Driver driver = Driver.LoadInstrumentDriver(path))
                {
                    code = Generate(driver, GeneratorOptions.SupportedLanguage.CSharp);
                }
            }
            finally
            {
                SoftFailure.RemoveHandler(handler);
            }
            return failures;
        }

        [Fact]
        public void IviDriverGetsAnAttributeEnumFromItsSubFileAndHeader()
        {
            string code;
            // TKDMM_ATTR_RANGE resolves through the header to 1250000 + 1, which is the value the
            // enum must carry.
            GenerateIviDriver("#define TKDMM_ATTR_BASE 1250000L\n#define TKDMM_ATTR_RANGE (TKDMM_ATTR_BASE + 1L)\n", RangeAttribute, out code);

            Assert.Matches(@"enum TkdmmProperties\s*\{[^}]*= 1250001", code);
            Assert.Contains("GetInt32(TkdmmProperties propertyId", code);
        }

        [Fact]
        public void AttributesWhoseIdsTheHeaderLacksAreReportedAndLeftOut()
        {
            string code;
            // The header defines only TKDMM_ATTR_OTHER, so the range attribute gets no id and both
            // failures are reported.
            List<string> failures = GenerateIviDriver("#define TKDMM_ATTR_OTHER 1\n", RangeAttribute, out code);

            Assert.Contains(DriverResources.NoAttributesFailureFormat, failures);
            Assert.Contains(DriverResources.NoConstantsFailureFormat, failures);
            Assert.DoesNotContain("TkdmmProperties", code);
        }

        [Fact]
        public void MissingSubFileLeavesTheAttributesOutSilently()
        {
            string code;
            // With no .sub file written, the missing attribute list is not reported as a failure,
            // and the constructor is still generated.
            List<string> failures = GenerateIviDriver("#define TKDMM_ATTR_RANGE 1\n", null, out code);

            Assert.DoesNotContain(DriverResources.NoAttributesFailureFormat, failures);
            Assert.DoesNotContain("TkdmmProperties", code);
            Assert.Contains("public Tkdmm(", code);
        }

        [Fact]
        public void ProblemsFoundWhileReadingBecomeWarnings()
        {
            // "reset" twice gives a duplicate; "measure(in 26)" writes raw code 26, which no type
            // matches; "fetch(in ViWaveform)" lists ViWaveform as type 23, which cannot be
            // interned.
            string path = WriteDriver(string.Empty, "reset", "reset", "measure(in 26)", "fetch(in ViWaveform)");
            // The .sub declares TKDMM_ATTR_RANGE twice with different types; the second one is
            // reported and only one attribute is kept.
            File.WriteAllText(Path.ChangeExtension(path, ".sub"), RangeAttribute + "ATTRIBUTE TKDMM_ATTR_RANGE ViReal64 - - R Range\n");
            using (Driver driver = Driver.LoadInstrumentDriver(path))
            {
                Assert.Contains(string.Format(DriverResources.DuplicateFunctionFailureMessageFormat, "reset"), driver.Warnings);
                Assert.Contains(string.Format(DriverResources.TypeLookupFailureMessageFormat, 26), driver.Warnings);
                // The warning carries the type name in lowercase.
                Assert.Contains(string.Format(DriverResources.TypeInternFailureMessageFormat, 23, "viwaveform"), driver.Warnings);
                Assert.Contains(string.Format(DriverResources.DuplicateAttributeFailureMessageFormat, "TKDMM_ATTR_RANGE"), driver.Warnings);
                Assert.Single(driver.SubFile.Attributes);
            }
        }

        [Fact]
        public void TheDriverStepStillAllowsNextForItsFunctionPanelAfterBack()
        {
            string path = WriteDriver(string.Empty, "reset");
            IServiceProvider provider = new ServiceContainer();
            Dictionary<string, object> settings = new Dictionary<string, object>();
            List<WizardStep> steps = new List<WizardStep> { new SelectInstrumentDriverStep(provider, settings), new GeneratorOptionsStep(provider, settings) };
            List<bool> nextEnabled = new List<bool>();
            using (WizardDialog dialog = new WizardDialog(provider, "Driver", steps))
            {
                // Shown fires once the modal loop is running, so the clicks below act on a live
                // dialog; Close then ends ShowDialog.
                dialog.Shown += (sender, e) =>
                {
                    steps[0].Control.Controls.OfType<TextBox>().Single().Text = path;
                    // Next is read once the path is entered, and read again after Next and Back
                    // have returned to the first step.
                    nextEnabled.Add(dialog.WizardNextButton.Enabled);
                    dialog.WizardNextButton.PerformClick();
                    dialog.WizardBackButton.PerformClick();
                    nextEnabled.Add(dialog.WizardNextButton.Enabled);
                    dialog.Close();
                };
                dialog.ShowDialog();
            }

            Assert.Equal(new[] { true, true }, nextEnabled);
        }

        [Fact]
        public void MalformedFunctionPanelsAreRefused()
        {
            // A wrong signature raises the general exception, while a wrong version with the right
            // signature raises the version-specific one.
            Assert.Throws<InvalidFunctionPanelException>(() => Driver.LoadInstrumentDriver(WriteDriver(4, 0x12345678, string.Empty)));
            Assert.Throws<InvalidFunctionPanelVersionException>(() => Driver.LoadInstrumentDriver(WriteDriver(6, 0x73FE01BA, string.Empty)));
            string path = WriteDriver(string.Empty, "reset");
            // Without the header beside the panel, loading fails with ExternalException.
            File.Delete(Path.ChangeExtension(path, ".h"));
            Assert.Throws<ExternalException>(() => Driver.LoadInstrumentDriver(path));
        }
    }
}
