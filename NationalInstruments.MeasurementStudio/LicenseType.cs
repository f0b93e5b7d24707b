namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// The kind of licence the licence server granted for an edition.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>No licence was granted: the product is not activated.</summary>
        NotActivatedLicense = 0,

        /// <summary>A licence with no end, or one that ends on a set date.</summary>
        Permanent,

        /// <summary>A time-limited evaluation licence.</summary>
        Evaluation,

        /// <summary>The same as Evaluation.</summary>
        EvaluationLicense = Evaluation,

        /// <summary>A time-limited beta licence.</summary>
        Beta,

        /// <summary>A time-limited licence for the next release.</summary>
        NextRelease
    }
}
