/*
 * Carries one SMS: the destination mobile number and message text.
 */
namespace SMS.Hook.Imp.Models
{
    public class SMSDeliveryDto
    {
        public string? MobileNumber { get; set; }
        public string? MessageText { get; set; }

    }
}
