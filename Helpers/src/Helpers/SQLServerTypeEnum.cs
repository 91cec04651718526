/*
 * Defines an int-backed enum whose value carries a Description attribute for display text.
 */
using System.ComponentModel;

namespace Helpers {
        public enum SQLServerTypeEnum : int 
        {
            [Description("SQL Server")]
            Server = 0,
        }
}
