/*
 * Keeps the program's licence in one static property, reading it from and writing it to an XML
 * file in the running assembly's folder, and turns its text component values into typed
 * properties. LoadLicense or CreateEvaluationLicense must set License before the properties mean
 * anything; while License is null they fall back to a null version, the Standard edition, zero
 * salespersons and zero days left. SaveLicense writes whatever License holds and replaces the
 * file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Commission_Calculator.License
{
    public enum EditionEnum
    {
        Standard,
        Professional
    }

    /// <summary>
    /// The program's licence, kept in License.xml beside the program.
    /// </summary>
    public static class LicenseHelper
    {
        private const int EvaluationDays = 30;

        public static ZENVIVO.Licensing.License License { get; set; }

        /// <summary>
        /// The path comes from the executing assembly's location, not the current directory, so the
        /// file is found beside the program wherever it is started from.
        /// </summary>
        private static string LicenseFile => Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "License.xml");

        /// <summary>
        /// The program version the licence is for.
        /// </summary>
        public static string Version => License?.GetComponentValue("Version");

        /// <summary>
        /// A missing licence, a missing component or text that names no member falls back to
        /// Standard; Enum.TryParse also accepts a number, so "1" gives Professional.
        /// </summary>
        public static EditionEnum Edition => Enum.TryParse(License?.GetComponentValue("Edition"), out EditionEnum edition) ? edition : EditionEnum.Standard;

        /// <summary>
        /// Missing or non-numeric text gives 0.
        /// </summary>
        public static int SalesPersonsCount => int.TryParse(License?.GetComponentValue("SalesPersons"), out int count) ? count : 0;

        /// <summary>
        /// No licence counts as expiring today, and the difference is clamped at 0: an expiry 10
        /// days ahead gives 10, and a date already past gives 0.
        /// </summary>
        public static int EvaluationDaysLeft => Math.Max(0, ((License?.GetExpirationDate() ?? DateTime.Today) - DateTime.Today).Days);

        public static bool LicenseFileExists()
        {
            return File.Exists(LicenseFile);
        }

        public static void LoadLicense()
        {
            try
            {
                // Only InvalidOperationException is caught below, so a missing file reaches the
                // caller as FileNotFoundException; callers can check LicenseFileExists first.
                using (FileStream stream = File.OpenRead(LicenseFile))
                {
                    License = (ZENVIVO.Licensing.License)new XmlSerializer(typeof(ZENVIVO.Licensing.License)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                // A damaged file holds no licence, which is invalid.
                License = new ZENVIVO.Licensing.License();
            }
        }

        public static void SaveLicense()
        {
            // File.Create empties an existing file before the licence is written.
            using (FileStream stream = File.Create(LicenseFile))
            {
                new XmlSerializer(typeof(ZENVIVO.Licensing.License)).Serialize(stream, License);
            }
        }

        /// <summary>
        /// A licence of the higher edition that expires 30 days from today, sealed with its check value.
        /// </summary>
        public static void CreateEvaluationLicense()
        {
            License = new ZENVIVO.Licensing.License();
            License.SetComponentValue("LicenseType", ZENVIVO.Licensing.License.EvaluationType);
            License.SetComponentValue("LicensedTo", "Evaluation");
            License.SetComponentValue("Version", "3.0");
            License.SetComponentValue("Edition", EditionEnum.Professional.ToString());
            License.SetComponentValue("SalesPersons", "10");
            // The date uses a fixed pattern and the invariant culture, so its text does not depend
            // on the machine's regional settings.
            License.SetComponentValue("ExpirationDate", DateTime.Today.AddDays(EvaluationDays).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            License.Seal();
        }
    }
}
