namespace NationalInstruments.MeasurementStudio.Tools.AssistantEditor
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NationalInstruments.MeasurementStudio.Tools.AssistantEditor.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the assistant editor's name.
        /// </summary>
        internal static string AssistantEditorFactoryName {
            get {
                return ResourceManager.GetString("AssistantEditorFactoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The editor could not be opened..
        /// </summary>
        internal static string AssistantEditorFailed {
            get {
                return ResourceManager.GetString("AssistantEditorFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Measurement Assistant Task File|*.mxb.
        /// </summary>
        internal static string AssistantEditorFormatList {
            get {
                return ResourceManager.GetString("AssistantEditorFormatList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Assistant Control could not load the .mxb file. Please make sure that the file is valid..
        /// </summary>
        internal static string EditorControl_MxbLoadErrorMessage {
            get {
                return ResourceManager.GetString("EditorControl_MxbLoadErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}.
        /// </summary>
        internal static string InternalActionFormat {
            get {
                return ResourceManager.GetString("InternalActionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid IMsShell.
        /// </summary>
        internal static string InvalidIMsShell {
            get {
                return ResourceManager.GetString("InvalidIMsShell", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package initialization..
        /// </summary>
        internal static string PackageInitializationAction {
            get {
                return ResourceManager.GetString("PackageInitializationAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No project is active..
        /// </summary>
        internal static string ProjectIsNotActive {
            get {
                return ResourceManager.GetString("ProjectIsNotActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch to Assistant Code.
        /// </summary>
        internal static string ViewAssistantCodeCommandTargetName {
            get {
                return ResourceManager.GetString("ViewAssistantCodeCommandTargetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch to Full Assistant.
        /// </summary>
        internal static string ViewAssistantCommandTargetName {
            get {
                return ResourceManager.GetString("ViewAssistantCommandTargetName", resourceCulture);
            }
        }
    }
}
