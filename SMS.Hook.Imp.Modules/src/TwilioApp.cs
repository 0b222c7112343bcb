/*
 * Sends SMS through Twilio's REST API behind the ISMSModule contract. GetConfig lists the three
 * settings a caller must fill in, and SendSMS finds those same entries by Id in the
 * ConfigurationListDto it is given, checks them and sends one message. Outcomes come back in a
 * StatusDto: every failure inside the try, bad configuration included, is reported through
 * ErrorDetails rather than thrown.
 */
using SMS.Hook.Imp.Interface;
using SMS.Hook.Imp.Models;
using System;
using System.Linq;
using Twilio.Clients;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace SMS.Hook.Imp.Modules
{
    public class TwilioApp : ISMSModule
    {
        public ConfigurationListDto GetConfig()
        {
            ConfigurationListDto dto = new ConfigurationListDto();
            // These Id strings are the keys SendSMS searches for, so renaming one here means
            // renaming it there too.
            dto.Config.Add(new Config { Id = "account_sid", Label = "Account SID", IsRequired = true, IsSecure = false });
            dto.Config.Add(new Config { Id = "auth_token", Label = "Auth Token", IsRequired = true, IsSecure = true });
            dto.Config.Add(new Config { Id = "sender_number", Label = "Senders' Number", IsRequired = true, IsSecure = false });
            return dto;
        }

        public StatusDto SendSMS(SMSDeliveryDto sMSDeliveryDto, ConfigurationListDto config)
        {
            StatusDto status = new StatusDto
            {
                ErrorDetails = "",
            };



            try
            {
                string fromNo = "", accountSID = "", authToken = "";
                // The list must hold exactly three entries; two or four are rejected here. If it
                // holds three but one Id is absent, First throws InvalidOperationException, which
                // the catch reports as a send failure. With duplicate Ids, the earliest entry
                // wins.
                if (config.Config != null && config.Config.Count == 3)
                {
                    accountSID = config.Config.First(x => x.Id.Equals("account_sid")).Value;
                    authToken = config.Config.First(x => x.Id.Equals("auth_token")).Value;
                    fromNo = config.Config.First(x => x.Id.Equals("sender_number")).Value;
                    if (string.IsNullOrWhiteSpace(fromNo) || string.IsNullOrWhiteSpace(accountSID) || string.IsNullOrWhiteSpace(authToken))
                    {
                        status.ErrorDetails = Messages.NoConfiguration;
                        return status;
                    }
                }
                else
                {
                    status.ErrorDetails = "SMS configurations are not valid.";
                    return status;
                }

                // A client of its own per send, so concurrent sends with different accounts don't
                // interfere through process-wide Twilio credentials.
                var message = MessageResource.Create(
                            to: new PhoneNumber(sMSDeliveryDto.MobileNumber),
                            from: new PhoneNumber(fromNo),
                            body: sMSDeliveryDto.MessageText,
                            client: new TwilioRestClient(accountSID, authToken));

                Console.WriteLine("Message Sid =>" + message.Sid);
                Console.WriteLine("Message Status =>" + message.Status);
                // IsSuccess is only set here, after Create has returned without throwing.
                status.IsSuccess = true;
                status.ErrorDetails = "SMS sent successfully";
                Console.WriteLine($"Success=>{status.IsSuccess} Message=> {status.ErrorDetails}");
            }
            catch (Exception ex)
            {
                // Combines the fixed failure text with the exception message and, when present,
                // the inner exception's message; a missing inner exception contributes an empty
                // string.
                status.ErrorDetails = $"{Messages.SMSFailed}. Exception => {ex.Message} Inner Exception: {ex.InnerException?.Message ?? ""} ";
            }
            return status;
        }

        public class Messages
        {
            public const string NoConfiguration = "No sms configuration provided.";
            public const string AuthenticationError = "Error occured while authenticaiting user.";
            public const string SMSSuccess = "SMS sent successfully.";
            public const string SMSFailed = "Error occured while sending sms.";
        }
    }
}
