namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Opens the product's help.
    /// </summary>
    public interface IMsHelp
    {
        void DisplayTopicFromF1Keyword(string keyword);
        void Show();
    }
}
