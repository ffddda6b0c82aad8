using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

public class DiscordWebhook
{
    public static readonly string webhookUrl = Environment.GetEnvironmentVariable("SCHOOLAPP_WEBHOOK_URL") ?? "https://discord.com/api/webhooks/000000000000000000/example-token";

    /// <summary>
    /// Posts the report as a webhook message; Discord takes at most 2000 characters. A failed report
    /// is dropped, as in WebManager.PostErrorReport.
    /// </summary>
    public static async void SendErrorReport(ExceptionData e)
    {
        string message = $"**{e.infoTitle}**\n{e.infoMessage}\n{e.exceptionMessage}\n{e.exceptionStackTrace}";
        if (message.Length > 2000) message = message.Substring(0, 2000);
        try
        {
            await WebManager.client.PostAsync(webhookUrl, new StringContent(JsonConvert.SerializeObject(new { content = message }), Encoding.UTF8, "application/json"));
        }
        catch { }
    }
}
