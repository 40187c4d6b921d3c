namespace Jalmera.Galritix.CodeStyleEnforcer.Package
{
    using System;

    /// <summary>
    /// Helper class that exposes all GUIDs used across VS Package.
    /// </summary>
    internal static class GuidList
    {
        /// <summary>
        /// The package GUID string is kept as a const so attributes can use it.
        /// </summary>
        public const String guidCodeStyleEnforcerPkgString = "1d36f1a6-da6a-4a3a-ba5e-d496fd987ff6";

        public const String guidCommandSetString = "14d21939-dd2b-4586-86ca-1c0fbcc46afa";
        public static readonly Guid guidCodeStyleEnforcerCmdSet = new Guid(GuidList.guidCommandSetString);
    }

    /// <summary>
    /// Helper class that encapsulates all CommandIDs uses across VS Package.
    /// </summary>
    internal static class PkgCmdIDList
    {
        /// <summary>
        /// These IDs must match the command IDs in the command table for the command set GUID.
        /// </summary>
        public const uint SolutionActive = 0x9;
        public const uint GenerateReport = 0xA;
        public const uint Properties = 0xB;
        public const uint ProjectActive = 0xC;
    }
}
