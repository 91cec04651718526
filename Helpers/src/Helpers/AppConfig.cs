/*
 * Holds the application's settings and persists them as XML in Configuration.xml beside the
 * executing assembly: LoadAppConfig reads them back, falling back to defaults when the file is
 * absent, and Save overwrites the file. The two password properties are kept out of XML and JSON
 * and travel only through companion "Encrypted" properties, which call Encryption to turn them
 * into Base64 text and back. Encryption derives its key and IV by hashing strings to the required
 * lengths. The rest of the file is standalone helpers: enum name/description listing, sequence
 * joining and string trimming, padding and cleanup, plus small data models and enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Helpers
{
    /// <summary>
    /// Public read/write properties form the persisted settings; properties marked
    /// XmlIgnore/JsonIgnore are either derived or held only in memory in clear text.
    /// </summary>
    [Serializable()]
    public class AppConfig
    {
        /// <summary>
        /// Starts as a default-valued instance; nothing here loads the file into it, so callers
        /// must assign a loaded or cloned instance themselves.
        /// </summary>
        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        static public AppConfig Config { get; set; } = new AppConfig();

        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        private const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        private const string ConfigFileName = @"\Configuration.xml";

        public string AccpacCompany { get; set; }
        public string AccpacUser { get; set; }

        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string AccpacPassword { get; set; }
        /// <summary>
        /// The getter encrypts on every read, so XML and JSON carry only ciphertext, and on load
        /// the setter restores AccpacPassword; unreadable ciphertext leaves the password blank
        /// rather than failing the whole load.
        /// </summary>
        public string AccpacPasswordEncrypted
        {
            get
            {
                Encryption e = new(EncryptionKey);
                return e.EncryptData(AccpacPassword);
            }
            set
            {
                Encryption e = new(EncryptionKey);
                AccpacPassword = e.SafeDecryptData(value);
            }
        }
        public string AccpacVersion { get; set; }

        public SqlServerTypeEnum SqlServerType { get; set; }
        public string SqlServer { get; set; }
        public string SqlDatabase { get; set; }
        public string SqlUser { get; set; }
        public bool SqlTrustServerCertificate { get; set; }

        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string SqlPassword { get; set; }

        public string SqlConnectionStringName { get; set; }
        public string SqlLocalDbName { get; set; }
        public string SqlServerLocalDbInstance { get; set; } = @"(LocalDB)\MSSQLLocalDB";
        /// <summary>
        /// Works like AccpacPasswordEncrypted, and is the only way SqlPassword survives
        /// Save/LoadAppConfig or Clone.
        /// </summary>
        public string SqlPasswordEncrypted
        {
            get
            {
                Encryption e = new(EncryptionKey);
                return e.EncryptData(SqlPassword);
            }
            set
            {
                Encryption e = new(EncryptionKey);
                SqlPassword = e.SafeDecryptData(value);
            }
        }
        /// <summary>
        /// Rebuilt on each read from the current settings, so it is not stored;
        /// MultipleActiveResultSets is enabled in both branches.
        /// </summary>
        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string SqlConnectionStringOrName
        {
            get
            {
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
                sb.MultipleActiveResultSets = true;

                // Any SqlServerType other than Server takes the LocalDB branch.
                if (SqlServerType == SqlServerTypeEnum.Server)
                {
                    // Unset settings are null, which the builder refuses, so they go in as blanks.
                    sb.DataSource = SqlServer ?? "";
                    sb.InitialCatalog = SqlDatabase ?? "";
                    sb.UserID = SqlUser ?? "";
                    sb.Password = SqlPassword ?? "";
                    sb.TrustServerCertificate = SqlTrustServerCertificate;
                }
                else
                {
                    // LocalDB attaches the file named by SqlLocalDbName and uses Windows
                    // authentication, so SqlUser and SqlPassword are ignored here.
                    sb.DataSource = SqlServerLocalDbInstance;
                    sb.AttachDBFilename = SqlLocalDbName;
                    sb.IntegratedSecurity = true;
                }

                return sb.ToString();
            }
        }
        /// <summary>
        /// Reads the file again on each call instead of using the static Config, so unsaved
        /// in-memory changes are not reflected.
        /// </summary>
        static public string GetSqlConnectionStringOrName()
        {
            AppConfig ac = LoadAppConfig();
            return ac.SqlConnectionStringOrName;
        }

        public ErpTypeEnum ErpType { get; set; }

        public string ErpEngineAssembly { get; set; } = "AccpacInterface";
        public string ErpEngineTypeName { get; set; } = "AccpacInterface.AccpacInterface";
        public string CalcEngineAssembly { get; set; } = "CalcEngineDefault";
        public string CalcEngineTypeName { get; set; } = "CalcEngineDefault.CalcEngine";
        public string ReportEngineAssembly { get; set; } = "ReportEngineDefault";
        public string ReportEngineTypeName { get; set; } = "ReportEngineDefault.ReportEngine";

        /// <summary>
        /// A JSON round trip gives an independent copy; the clear-text passwords are JSON-ignored
        /// but come back through the encrypted properties' setters.
        /// </summary>
        public AppConfig Clone()
        {
            string jsonString = System.Text.Json.JsonSerializer.Serialize(this);
            AppConfig a = System.Text.Json.JsonSerializer.Deserialize<AppConfig>(jsonString);
            return a;
        }
        public void Save()
        {
            XmlSerializer xmls = new XmlSerializer(this.GetType());
            string appPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Plain concatenation works because ConfigFileName already starts with a backslash.
            string configPath = appPath + ConfigFileName;

            // StreamWriter truncates an existing file, so the whole configuration is rewritten
            // each time.
            using (StreamWriter sw = new StreamWriter(configPath))
            {
                xmls.Serialize(sw, this);
                sw.Close();
            }
        }
        static public AppConfig LoadAppConfig()
        {
            XmlSerializer xmls = new XmlSerializer(typeof(AppConfig));
            string appPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string configPath = appPath + ConfigFileName;
            // Property initializers supply defaults, and XML elements present in the file
            // overwrite them during deserialization; a malformed file makes Deserialize throw.
            AppConfig newConfig = new AppConfig();

            if (File.Exists(configPath))
            {
                using (FileStream fs = new FileStream(configPath, FileMode.Open))
                {
                    newConfig = (AppConfig)xmls.Deserialize(fs);
                    fs.Close();
                }
            }
            return newConfig;
        }
    }

    /// <summary>
    /// Each instance keeps one TripleDES object whose key and IV come from TruncateHash, so equal
    /// key strings always produce interchangeable instances.
    /// </summary>
    public class Encryption
    {
        TripleDESCryptoServiceProvider TripleDes;
        public Encryption(string key)
        {
            //Create TripleDES encryption object with specified key 
            TripleDes = new TripleDESCryptoServiceProvider();
            // KeySize is in bits; with the default 192 bits the key is 24 bytes, filled from the
            // 20-byte SHA-1 hash plus four zero bytes.
            TripleDes.Key = TruncateHash(key, TripleDes.KeySize / 8);
            // BlockSize 64 bits gives an 8-byte IV, the first 8 bytes of the hash of an empty
            // string, so the same plaintext always yields the same ciphertext.
            TripleDes.IV = TruncateHash("", TripleDes.BlockSize / 8);
        }
        /// <summary>
        /// A null plaintext is encrypted as an empty string, so a never-set password still
        /// serializes to a valid Base64 value.
        /// </summary>
        public string EncryptData(string plaintext)
        {
            // Convert the plaintext string to a byte array
            byte[] plaintextBytes = Encoding.Unicode.GetBytes(plaintext ?? "");

            // Create the stream
            MemoryStream ms = new MemoryStream();

            // Create the encoder to write to the stream
            CryptoStream encStream = new CryptoStream(ms, TripleDes.CreateEncryptor(), CryptoStreamMode.Write);

            // Use the crypto stream to write the byte array to the stream
            encStream.Write(plaintextBytes, 0, plaintextBytes.Length);
            // FlushFinalBlock writes the padded last block; without it the output would be cut
            // short and undecryptable.
            encStream.FlushFinalBlock();

            // Convert the encrypted stream to a printable string
            return Convert.ToBase64String(ms.ToArray());
        }
        /// <summary>
        /// Expects Base64 produced by EncryptData with the same key; null, bad Base64 or a padding
        /// mismatch from a wrong key all throw.
        /// </summary>
        public string DecryptData(string encryptedtext)
        {
            // Convert the encrypted text string to a byte array 
            byte[] encryptedBytes = Convert.FromBase64String(encryptedtext);

            // Create the stream
            MemoryStream ms = new MemoryStream();

            // Create the decoder to write to the stream
            CryptoStream decStream = new CryptoStream(ms, TripleDes.CreateDecryptor(), CryptoStreamMode.Write);

            // Use the crypto stream to write the byte array to the stream
            decStream.Write(encryptedBytes, 0, encryptedBytes.Length);
            decStream.FlushFinalBlock();

            // Convert the plaintext stream to a string
            return Encoding.Unicode.GetString(ms.ToArray());
        }
        // If there is an exception, the contents or the key are wrong,
        // so return a blank string
        public string SafeDecryptData(string encryptedtext)
        {
            try
            {
                return DecryptData(encryptedtext);
            }
            catch (Exception)
            {
                // Any failure, including a null input, yields a blank string.
                return "";
            }
        }
        /// <summary>
        /// SHA-1 always yields 20 bytes; shorter lengths truncate them, longer ones leave the extra
        /// bytes zero.
        /// </summary>
        private byte[] TruncateHash(string key, int length)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // Hash the key
            byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(key);
            byte[] hash = sha1.ComputeHash(keyBytes);
            // Truncate or pad the hash
            byte[] truncateHash = new byte[length];
            Array.Clear(truncateHash, 0, length);
            Array.Copy(hash, truncateHash, Math.Min(hash.Length, length));
            return truncateHash;
        }
    }
    public static class EnumHelper
    {
        /// <summary>
        /// Pairs names and values by index, relying on Enum.GetNames and Enum.GetValues both
        /// listing members in the same value order.
        /// </summary>
        public static List<NameAndValue> GetNamesAndValues(Type enumType)
        {
            string[] names = Enum.GetNames(enumType);
            Array values = Enum.GetValues(enumType);
            List<NameAndValue> list = new List<NameAndValue>();
            for (int i = 0; i < names.Length; i++)
            {
                list.Add(new NameAndValue
                {
                    Name = names[i],
                    Value = values.GetValue(i)
                });
            }
            return list;
        }
        public static List<NameAndValue> GetDescriptionsAndValues(this Type enumType)
        {
            List<NameAndValue> list = new List<NameAndValue>();
            // GetFields also returns the enum's instance value field; the IsLiteral check keeps
            // only the declared members.
            System.Reflection.FieldInfo[] fields = enumType.GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                if (field.IsLiteral)
                {
                    object v = field.GetValue(null);
                    string name = field.Name;
                    DescriptionAttribute description = field.GetCustomAttribute<DescriptionAttribute>();
                    if (description != null) name = description.Description;
                    list.Add(new NameAndValue
                    {
                        Name = name,
                        Value = v
                    });
                }
            }
            // Values are boxed enums and compare through IComparable, so the list comes out in
            // numeric order regardless of declaration order.
            return list.OrderBy(r => r.Value).ToList();
        }
        /// <summary>
        /// Returns the Description text when present, else the member name; a combined flags value
        /// matches no single member and falls back to ToString.
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue)
            where T : struct
        {
            Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            //Tries to find a DescriptionAttribute for a potential friendly name
            //for the enum
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    //Pull out the description value
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            //If we have no description attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }
    }
    public class NameAndValue
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
    /// <summary>
    /// Defaults mean a status message is logged at Information level unless the caller says
    /// otherwise.
    /// </summary>
    public class FeedbackUpdateStatusDataModel
    {
        public bool WriteToLog { get; set; } = true;
        public TraceEventType LogType { get; set; } = TraceEventType.Information;
        public string Message { get; set; }
    }
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action eagerly and returns the same sequence, so a deferred source is
        /// enumerated again by any later consumer.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> list, Action<T> action)
        {
            foreach (T element in list)
            {
                action(element);
            }

            return list;
        }
        /// <summary>
        /// Each element is wrapped in prefix and suffix and separated by the delimiter: {1,2} with
        /// ",", "[", "]" gives "[1],[2]"; an empty sequence returns null, and a null element
        /// throws.
        /// </summary>
        public static string ToString<T>(this IEnumerable<T> list, string delimiter, string prefix = "", string suffix = "")
        {
            String rtn = null;
            foreach (T element in list)
            {
                if (rtn != null) rtn += delimiter;
                rtn += prefix + element.ToString() + suffix;
            }
            return rtn;
        }
    }
    public static class StringExtensions
    {
        public const string SpecialCharacters = ",./<>?;:'\"[]{}`~!@#$%^&*()_+-=\\|\f\n\r\t";
        public const string SpecialCharactersAndSpace = ",./<>?;:'\"[]{}`~!@#$%^&*()_+-=\\|\f\n\r\t ";

        /// <summary>
        /// Extracts the left-most number of spcecified characters from the string.
        /// </summary>
        public static string Left(this string value, int length)
        {
            if (length < 0)
                throw new ArgumentException("Length parameter cannot be negative.");
            // Null and empty inputs are returned unchanged, so null passes through rather than
            // throwing.
            if (String.IsNullOrEmpty(value))
                return value;

            return value.Length <= length ? value : value.Substring(0, length);
        }
        /// <summary>
        /// Extracts the right-most number of specified characters from the string.
        /// </summary>
        public static string Right(this string value, int length)
        {
            if (length < 0)
                throw new ArgumentException("Length parameter cannot be negative.");
            if (string.IsNullOrEmpty(value))
                return value;
            // A length larger than the string is clamped, returning the whole string.
            if (value.Length < length)
                length = value.Length;
            return value.Substring(value.Length - length, length);
        }
        /// <summary>
        /// The default list matches SpecialCharactersAndSpace; each character is replaced
        /// individually, so replaceWith is inserted once per removed occurrence, and a null value
        /// throws.
        /// </summary>
        public static string Cleanup(this string value, string charsToRemove = ",./<>?;:'\"[]{}`~!@#$%^&*()_+-=\\|\f\n\r\t ", string replaceWith = "")
        {
            foreach (char c in charsToRemove.ToList())
            {
                value = value.Replace(c.ToString(), replaceWith);
            }
            return value;
        }
        /// <summary>
        /// "a" with "b" and "," gives "a,b"; an empty value returns stringToAppend itself, and an
        /// empty stringToAppend adds no delimiter.
        /// </summary>
        public static string AppendWithDelimiter(this string value, string stringToAppend, string delimiter)
        {
            if (String.IsNullOrEmpty(value))
            {
                return stringToAppend;
            }
            else
                return value + (String.IsNullOrEmpty(stringToAppend) ? "" : delimiter) + stringToAppend;
        }
        /// <summary>
        /// Same joining as the generic version, except a null element becomes just prefix and
        /// suffix instead of throwing.
        /// </summary>
        public static string ToString(this IEnumerable<string> value, string delimiter, string prefix = "", string suffix = "")
        {
            String rtn = null;
            foreach (string element in value)
            {
                if (rtn != null) rtn += delimiter;
                rtn += prefix + element + suffix;
            }
            return rtn;
        }
        /// <summary>
        /// Inclusive range test using culture-sensitive String.Compare; null sorts before any
        /// string.
        /// </summary>
        public static bool Between(this string value, string fromValue, string toValue)
        {
            if (String.Compare(value, fromValue) < 0)
                return false;
            else if (String.Compare(value, toValue) > 0)
                return false;
            else return true;
        }
        public enum StringNormalizationPaddingEnum
        {
            PadRight,
            PadLeft
        }
        /// <summary>
        /// Pads the string with the filler and then read the first (left) or last (right) "length" character//s.
        /// </summary>
        public static string Normalize(this string value, int length, StringNormalizationPaddingEnum padding, char filler)
        {
            // Padding by a full length of filler guarantees the padded string is at least length
            // long; for "42", 5, PadLeft, '0' it is "0000042", whose last 5 chars give "00042".
            string strFiller = new string(filler, length);
            if (padding == StringNormalizationPaddingEnum.PadLeft)
            {
                string padded = strFiller + value;
                return padded.Right(length);
            }
            else
            {
                // Longer values are truncated: PadRight keeps the leftmost characters, PadLeft the
                // rightmost; a null value yields only filler.
                string padded = value + strFiller;
                return padded.Left(length);
            }
        }
    }
    public enum SqlServerTypeEnum
    {
        [Description("SQL Server")]
        Server
    }
    /// <summary>
    /// ErpType defaults to the member with value 0.
    /// </summary>
    public enum ErpTypeEnum
    {
        [Description("Sage 300")]
        Sage300 = 0,
        [Description("Custom")]
        Custom = 1000
    }
}
