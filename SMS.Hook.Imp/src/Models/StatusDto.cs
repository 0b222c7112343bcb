/*
 * Result of a send: success flag plus optional error details text.
 */
namespace SMS.Hook.Imp.Models
{
    public class StatusDto
    {
        public string? ErrorDetails { get; set; }
        public bool IsSuccess { get; set; }
    }
}
