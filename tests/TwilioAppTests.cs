/*
 * Exercises TwilioApp through ISMSModule: the settings GetConfig offers, the two ways SendSMS
 * refuses settings before sending, a send that succeeds and one whose token is refused. Each send
 * goes to +15550002222 with the text Hello, using fresh settings from GetConfig.
 */
using System.Linq;
using SMS.Hook.Imp.Interface;
using SMS.Hook.Imp.Models;
using SMS.Hook.Imp.Modules;
using Twilio;
using Xunit;

public class TwilioAppTests
{
    readonly ISMSModule module = new TwilioApp();

    /// <summary>
    /// Fills settings by position, so values follow the order account_sid, auth_token,
    /// sender_number, and settings beyond the values given keep what GetConfig set.
    /// </summary>
    StatusDto Send(ConfigurationListDto config, params string[] values)
    {
        for (int i = 0; i < values.Length; i++)
            config.Config[i].Value = values[i];
        return module.SendSMS(new SMSDeliveryDto { MobileNumber = "+15550002222", MessageText = "Hello" }, config);
    }

    [Fact]
    public void GetConfigListsTheThreeSettings()
    {
        var config = module.GetConfig().Config;
        Assert.Equal(new[] { "account_sid", "auth_token", "sender_number" }, config.Select(c => c.Id));
        Assert.All(config, c => Assert.True(c.IsRequired));
        Assert.Equal(new[] { false, true, false }, config.Select(c => c.IsSecure));
    }

    [Fact]
    public void SendSMSRefusesIncompleteSettings()
    {
        var config = module.GetConfig();
        // Dropping sender_number leaves two settings, which gives the not-valid message, while the
        // blank auth token below gives NoConfiguration instead.
        config.Config.RemoveAt(2);
        var status = Send(config, "ACtest", "secret");
        Assert.False(status.IsSuccess);
        Assert.Equal("SMS configurations are not valid.", status.ErrorDetails);

        status = Send(module.GetConfig(), "ACtest", " ", "+15550001111");
        Assert.False(status.IsSuccess);
        Assert.Equal(TwilioApp.Messages.NoConfiguration, status.ErrorDetails);
    }

    [Fact]
    public void SendSMSSendsThroughTheStandIn()
    {
        // Points the shared client at another account first, so the check after the send can tell
        // whether the send changed it.
        TwilioClient.Init("ACother", "other");
        var status = Send(module.GetConfig(), "ACtest", "secret", "+15550001111");
        Assert.True(status.IsSuccess);
        Assert.Equal("SMS sent successfully", status.ErrorDetails);
        // the send leaves the process-wide client, and so other sends' accounts, as they were
        Assert.Equal("ACother", TwilioClient.GetRestClient().AccountSid);
    }

    [Fact]
    public void SendSMSReportsARefusedAuthToken()
    {
        var status = Send(module.GetConfig(), "ACtest", "wrong", "+15550001111");
        Assert.False(status.IsSuccess);
        Assert.StartsWith(TwilioApp.Messages.SMSFailed, status.ErrorDetails);
        Assert.Contains("Authenticate", status.ErrorDetails);
    }
}
