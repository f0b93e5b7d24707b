/*
 * Holds the package, command-set and editor-factory GUIDs twice: as string constants and as parsed
 * Guid values.
 */
using System;

namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor
{
    /// <summary>
    /// Defines the GUIDs for the Assistant package. 
    /// </summary>
    static class GuidList
    {
        /// <summary>
        /// The string forms are const so attribute arguments can use them, as the package class
        /// does with packageString.
        /// </summary>
        public const string packageString = "4cc51359-9f11-4745-81dc-480445998982";
        public const string cmdSetString = "ef63362b-f631-4934-9177-77883458bbb9";
        public const string editorFactoryString = "d07407f0-b1a7-4eed-aaa5-706d0fbfecad";

        public static readonly System.Guid package = new System.Guid(packageString);
        public static readonly Guid cmdSet = new System.Guid(cmdSetString);
        /// <summary>
        /// The editor control returns this value as its ClassId.
        /// </summary>
        public static readonly Guid editorFactory = new System.Guid(editorFactoryString);
    }
}
