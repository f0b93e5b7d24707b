using System;
using System.IO;
using System.Text;
using NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The instrument-driver wizard's job: read a function panel (.fp, with its .h beside it) and
    /// generate the wrapper class through CodeDom.
    /// </summary>
    public class InstrumentDriverTests : IDisposable
    {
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
        /// Writes a version 4 function panel for prefix "tkdmm" holding parameterless functions,
        /// and an empty header beside it.
        /// </summary>
        private string WriteDriver(params string[] functionNames)
        {
            const int headerSize = 128, blockHeaderSize = 12, functionSize = 56;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            Action<int> int32 = value => writer.Write(BitConverter.GetBytes(value).Reverse());
            Action<short> int16 = value => writer.Write(BitConverter.GetBytes(value).Reverse());
            Action<string, int> text = (value, size) => writer.Write(Encoding.ASCII.GetBytes(value.PadRight(size, '\0')));

            int32(0x73FE01BA);
            int32(4);
            writer.Write(new byte[12]);
            int32(headerSize);                                                   // window offset
            int32(blockHeaderSize + functionSize * functionNames.Length);       // window bytes
            int32(-1);                                                           // no type data
            int32(0);
            writer.Write(new byte[36]);
            text("tkdmm", 9);
            writer.Write(new byte[3]);
            text("Test multimeter", 41);
            writer.Write(new byte[3]);

            writer.Write(new byte[8]);
            int16((short)functionNames.Length);
            writer.Write(new byte[2]);
            foreach (string name in functionNames)
            {
                int32(-1);                                                       // no help
                int32(-1);                                                       // no controls
                int16(0);
                writer.Write(new byte[14]);
                text(name, 32);
            }

            string path = Path.Combine(_directory, "tkdmm.fp");
            File.WriteAllBytes(path, stream.ToArray());
            File.WriteAllText(Path.ChangeExtension(path, ".h"), "#define TKDMM_MAX_RANGE 1000\n");
            return path;
        }

        private static string Generate(Driver driver, GeneratorOptions.SupportedLanguage language)
        {
            GeneratorOptions options = new GeneratorOptions();
            options.UpdateFromDriver(driver);
            options.ClassName = "Tkdmm";
            options.Language = language;
            return SimpleGenerator.Generate(driver, options);
        }

        [Fact]
        public void FunctionPanelBecomesAWrapperClassThatCallsTheDriverDll()
        {
            using (Driver driver = Driver.LoadInstrumentDriver(WriteDriver("reset", "self_test")))
            {
                string code = Generate(driver, GeneratorOptions.SupportedLanguage.CSharp);

                Assert.Equal("tkdmm", driver.Prefix);
                Assert.Contains("class Tkdmm", code);
                Assert.Contains("\"tkdmm_32.dll\"", code);
                Assert.Contains("EntryPoint=\"tkdmm_reset\"", code);
                Assert.Contains("EntryPoint=\"tkdmm_self_test\"", code);
            }
        }
    }

    internal static class ByteOrder
    {
        /// <summary>The function panel stores numbers big-endian.</summary>
        public static byte[] Reverse(this byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
    }
}
