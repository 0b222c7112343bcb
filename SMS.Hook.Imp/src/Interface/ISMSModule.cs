/*
 * Contract for sending one SMS with a configuration list, returning a success status.
 */
using SMS.Hook.Imp.Models;

namespace SMS.Hook.Imp.Interface
{
    public interface ISMSModule
    {
        StatusDto SendSMS(SMSDeliveryDto sMSDeliveryDto, ConfigurationListDto configurationList);
        ConfigurationListDto GetConfig();
    }
}
