using System;

namespace NationalInstruments.MeasurementStudio.AssistantFramework
{
    /// <summary>
    /// Identifiers of the task runtime's task styles.
    /// </summary>
    public static class TaskStyle
    {
        /// <summary>
        /// Task styles of this product's assistants.
        /// </summary>
        public static class MeasurementStudio
        {
            /// <summary>A data acquisition task kept by the hardware configuration program.</summary>
            public static readonly Guid DaqmxAssistantMax = new Guid("6C1A2A4E-3E0B-4F3D-9A59-2C0B6F0F1E01");

            /// <summary>A data acquisition task held in the assistant file.</summary>
            public static readonly Guid DaqmxAssistantBlob = new Guid("6C1A2A4E-3E0B-4F3D-9A59-2C0B6F0F1E02");
        }
    }

    /// <summary>
    /// Identifiers of the task runtime's code styles.
    /// </summary>
    public static class CodeStyle
    {
        /// <summary>
        /// Code styles of this product.
        /// </summary>
        public static class MeasurementStudio
        {
            public static readonly Guid MStudioCSharpCodeStyle = new Guid("0E5B7C8D-51A4-4C8B-8F34-7D2F4B1A9C01");
            public static readonly Guid MStudioVBCodeStyle = new Guid("0E5B7C8D-51A4-4C8B-8F34-7D2F4B1A9C02");
            public static readonly Guid MStudioExampleCodeStyle = new Guid("0E5B7C8D-51A4-4C8B-8F34-7D2F4B1A9C03");
        }
    }
}
