/*
 * Gathers addresses in the per-message callback handed to funToWalkMessages and writes the CSV in
 * the second callback, quoting every field through funToCsvField.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email;

namespace RenbeRix
{
    public partial class MigrationLevel
    {
        /// <summary>
        /// The "Email" run: the unique addresses (ignoring case) of From, To and Cc of the
        /// checked folders' messages, written to EmailAddresses.csv in m_MainPath.
        /// </summary>
        public void ExtractEmailAddress()
        {
            Dictionary<string, string> dictAddresses = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            funToWalkMessages("Extraction", "Extracting", (trN, mm) =>
            {
                foreach (MailAddress ma in new MailAddress[] { mm.From }.Concat(mm.To).Concat(mm.CC))
                {
                    // The first display name seen for an address is kept; later occurrences, even
                    // in another letter case, are skipped.
                    if (ma != null && !string.IsNullOrEmpty(ma.Address) && !dictAddresses.ContainsKey(ma.Address))
                        dictAddresses.Add(ma.Address, ma.DisplayName);
                }
            }, () =>
            {
                List<string> lstLines = new List<string> { "Name,Email Address" };
                lstLines.AddRange(dictAddresses.Select(p => funToCsvField(p.Value) + "," + funToCsvField(p.Key)));
                File.WriteAllLines(Kernel_Email_Converter.m_MainPath + "\\EmailAddresses.csv", lstLines);
            });
        }

        static string funToCsvField(string value)
        {
            // A null value gives an empty quoted field, and inner quotes are doubled, so Ann "A"
            // becomes "Ann ""A""".
            return "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
