using System;
using SMS.Hook.Imp.Interface;
using SMS.Hook.Imp.Models;
using SMS.Hook.Imp.Modules;

// Plays the program that loads a module: fills its settings from standard input, then sends one text.
ISMSModule module = new TwilioApp();
ConfigurationListDto config = module.GetConfig();
foreach (Config setting in config.Config)
{
    Console.WriteLine($"{setting.Label} (required: {setting.IsRequired}, secure: {setting.IsSecure}):");
    setting.Value = Console.ReadLine();
}
StatusDto status = module.SendSMS(new SMSDeliveryDto { MobileNumber = args[0], MessageText = args[1] }, config);
Console.WriteLine($"IsSuccess: {status.IsSuccess}");
Console.WriteLine($"ErrorDetails: {status.ErrorDetails}");
