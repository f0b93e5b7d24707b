/*
 * Describes one DevExpress grid column: its header, bound field, width and whether it is fixed,
 * visibility, editing permission and cell alignment, which defaults to left.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class Column
    {
        public string Header { get; set; }
        public string FieldName { get; set; }
        public int Width { get; set; }
        public bool FixedWidth { get; set; }
        public bool Visible { get; set; }
        public DefaultBoolean AllowEditing { get; set; }
        public EditSettingsHorizontalAlignment HorizontalAlignment { get; set; } = EditSettingsHorizontalAlignment.Left;
    }
}
