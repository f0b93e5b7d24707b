namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// An exception that carries what the user can do about it and how it is reported.
    /// </summary>
    public interface IMsException
    {
        string Suggestion { get; }
        ErrorType ErrorType { get; }
    }
}
