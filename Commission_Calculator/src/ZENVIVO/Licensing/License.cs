using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace ZENVIVO.Licensing
{
    public enum LicenseStatusEnum
    {
        Invalid,
        Expired,
        Evaluation,
        Licensed
    }

    /// <summary>
    /// A licence: named components (LicenseType, LicensedTo, Version, Edition, SalesPersons, ExpirationDate). The
    /// program makes evaluation licences itself; any other licence comes from an activation code signed by the
    /// publisher.
    /// </summary>
    public class License
    {
        public const string EvaluationType = "Evaluation";

        public List<LicenseComponent> Components { get; set; } = new List<LicenseComponent>();

        public string ActivationCode { get; set; }

        /// <summary>
        /// The check value of the components, stored when the program makes an evaluation licence.
        /// </summary>
        public string CheckValue { get; set; }

        /// <summary>
        /// An evaluation licence is valid up to its expiration date, and invalid when its components no longer match
        /// its check value. This program holds no key to check a signed licence, so any other licence is invalid here.
        /// </summary>
        [XmlIgnore]
        public LicenseStatusEnum Status
        {
            get
            {
                DateTime? expiration = GetExpirationDate();
                if (GetComponentValue("LicenseType") != EvaluationType || expiration == null || CheckValue != ComputeCheckValue())
                    return LicenseStatusEnum.Invalid;
                return DateTime.Today <= expiration ? LicenseStatusEnum.Evaluation : LicenseStatusEnum.Expired;
            }
        }

        [XmlIgnore]
        public bool IsValid => Status == LicenseStatusEnum.Evaluation || Status == LicenseStatusEnum.Licensed;

        public string GetComponentValue(string name)
        {
            return Components.FirstOrDefault(c => c.Name == name)?.Value;
        }

        public void SetComponentValue(string name, string value)
        {
            Components.RemoveAll(c => c.Name == name);
            Components.Add(new LicenseComponent { Name = name, Value = value });
        }

        /// <summary>
        /// Stores the check value of the components as they are now.
        /// </summary>
        internal void Seal()
        {
            CheckValue = ComputeCheckValue();
        }

        private string ComputeCheckValue()
        {
            string components = string.Join("\n", Components.OrderBy(c => c.Name, StringComparer.Ordinal).Select(c => c.Name + "=" + c.Value));
            using (SHA256 sha256 = SHA256.Create())
                return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(components)));
        }

        public DateTime? GetExpirationDate()
        {
            return DateTime.TryParseExact(GetComponentValue("ExpirationDate"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                ? date
                : (DateTime?)null;
        }

        /// <summary>
        /// Takes the licence of an activation code. A code carries its licence signed with the publisher's key; this
        /// program holds no key to check the signature, so every code is refused and the licence stays as it is.
        /// </summary>
        public bool Activate(string activationCode)
        {
            return false;
        }

        public License Clone()
        {
            return new License
            {
                ActivationCode = ActivationCode,
                CheckValue = CheckValue,
                Components = Components.Select(c => new LicenseComponent { Name = c.Name, Value = c.Value }).ToList()
            };
        }
    }

    public class LicenseComponent
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
