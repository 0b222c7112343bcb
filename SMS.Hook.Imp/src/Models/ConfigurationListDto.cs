/*
 * Labelled configuration entries, each flagged required or secure, carrying a string value.
 */
using System.Collections.Generic;

namespace SMS.Hook.Imp.Models
{
    public class ConfigurationListDto
    {
        /// <summary>
        /// Initialised empty, so adding entries needs no null check.
        /// </summary>
        public List<Config> Config { get; set; } = new List<Config>();
    }

    public class Config
    {
        public string? Label { get; set; }
        public string? Id { get; set; }
        public bool IsRequired { get; set; }
        public bool IsSecure { get; set; }
        public string? Value { get; set; }
    }
}
