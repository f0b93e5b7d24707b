/*
 * Declares the editor's command-line options with Mono.Options and applies each one as it is
 * parsed. The open option stores the solution path for App to read, and the feature options
 * forward names to EnabledFeatures. The readiness flags set the process-wide CodeReadinessSupport
 * level. Parse must run before SolutionPath is read. Parse errors are logged and swallowed, and
 * values applied before the failing argument stay in place.
 */
using Mono.Options;
using NationalInstruments.PackageBuilder.Engine;
using System;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class ArgumentParser
    {
        public OptionSet OptionsSet { get; }
        /// <summary>
        /// Null until an -o or --open value is parsed; if the option repeats, the last value wins
        /// because each match overwrites it.
        /// </summary>
        public string SolutionPath { get; private set; }
        private readonly ILogger _logger;

        public ArgumentParser(ILogger logger, EnabledFeatures enabledFeatures)
        {
            this._logger = logger;
            // Prototypes ending in "=" require a value, and the others are flags whose lambdas
            // ignore their argument. The trailing true marks an option hidden, so Mono.Options
            // leaves it out of generated help and only -o/--open is listed. If several readiness
            // flags are given, the one parsed last sets the level.
            this.OptionsSet = new OptionSet
                {
                    {
                        "o|open=",
                        "Open the Package Builder solution at the specified path. The path can be relative or absolute.",
                        s => this.SolutionPath = s
                    },
                    {
                        "enableFeature=",
                        "Temporarily enables the feature with the given feature name. The feature is temporarily"
                        + " enabled for the duration of that process, and then disabled again when the process exits."
                        + " For instance, the name of the IsDebugMenuEnabled feature would be"
                        + " PelneLix.FeatureToggles.DebugMenu. This is the string that's used to uniquely"
                        + " identify the feature toggle. This argument can be specified multiple times to enable"
                        + " multiple toggles",
                        x => enabledFeatures.TemporarilyEnableFeature(x),
                        true
                    },
                    {
                        "disableFeature=",
                        "Disables the feature with the given name. Works the same as -enableFeature.",
                        x => enabledFeatures.TemporarilyDisableFeature(x),
                        true
                    },
                    {
                        "allowNextRelease",
                        "Sets CodeQuality to be CodeQuality.NextRelease. Enables all feature toggles that specify"
                        + " NextRelease in their [ExposeFeatureToggle] constructor.",
                        x => SetCodeReadinessLevel(CodeReadiness.NextRelease),
                        true
                    },
                    {
                        "allowIncomplete",
                        "Sets CodeQuality to be CodeQuality.Incomplete. Enables all feature toggles that specify"
                        + " Incomplete in their [ExposeFeatureToggle] constructor.",
                        x => SetCodeReadinessLevel(CodeReadiness.Incomplete),
                        true
                    },
                    {
                        "allowPrototype",
                        "Sets CodeQuality to be CodeQuality.Prototype. Enables all feature toggles that specify"
                        + " Prototype in their [ExposeFeatureToggle] constructor.",
                        x => SetCodeReadinessLevel(CodeReadiness.Prototype),
                        true
                    },
                    {
                        "diagnostics",
                        "Enables Diagnostics mode. Diagnostics mode will allow FeatureToggles"
                        + " to be activated through the 'Preview Features' page of the preferences dialog independent"
                        + " of the current CodeReadiness.",
                        v => throw new NotSupportedException("-diagnostics argument now supported yet"),
                        true
                    },
                    {
                        "overrideInternalLogFilePath",
                        "Override the default internal log file path with a custom path. The default location is "
                        + @"""%LocalAppData%\National Instruments\PelneLix\Logs""",
                        x => { },
                        true
                    }
                };
        }

        /// <summary>
        /// Mono.Options throws OptionException at the first malformed argument, such as -o with no
        /// value, so later arguments are not applied; unrecognized arguments are returned by Parse
        /// and discarded here.
        /// </summary>
        public void Parse(IEnumerable<string> args)
        {
            try
            {
                this.OptionsSet.Parse(args);
            }
            catch (OptionException exception)
            {
                _logger.LogExceptionInternally("Error parsing command line arguments to Editor", exception);
            }
        }

        private void SetCodeReadinessLevel(CodeReadiness readinessLevel)
        {
            // A static setting, so the level applies to everything in the process that reads
            // CodeReadinessSupport.
            CodeReadinessSupport.ReadinessLevel = readinessLevel;
            _logger.Internal($"Code readiness set to: {readinessLevel}");
        }
    }
}
