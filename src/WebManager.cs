using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

public class WebManager
{
    /// <summary>
    /// The one client of the app; MainManager adds the token header for existing users.
    /// </summary>
    public static readonly HttpClient client = new();
    public static readonly string apiUrl = Environment.GetEnvironmentVariable("SCHOOLAPP_API_URL") ?? QuaroLia.websiteUrl + "api/";

    public enum ModifyUserRequestParameterName
    {
        lastonline, os
    }

    /// <summary>
    /// The same machine and account always give the same token.
    /// </summary>
    public static string GenerateToken()
    {
        using SHA256 sha = SHA256.Create();
        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
        return BitConverter.ToString(hash).Replace("-", "").ToLower();
    }

    public static async Task<(HttpRequest, RequestedUserData)> GetUserRequest()
    {
        HttpRequest req = await new HttpRequest(apiUrl + "user", true, true).GetStringAsync();
        return (req, req.status.requestSuccess ? JsonConvert.DeserializeObject<RequestedUserData>(req.content) : null);
    }

    public static async Task<HttpRequest> ModifyUserRequest(bool showLoadingScreen, bool silent, params ModifyUserRequestParameter[] parameters)
    {
        string query = string.Join("&", parameters.Select(p => p.name + "=" + Uri.EscapeDataString(p.value)));
        return await new HttpRequest(apiUrl + "user/modify?" + query, showLoadingScreen, silent).GetStringAsync();
    }

    public static string FormatDatetime()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static async Task HandleNews()
    {
        // No news is no request success: then nothing is shown.
        HttpRequest req = await new HttpRequest(apiUrl + "news", false, true).GetStringAsync();
        if (!req.status.requestSuccess) return;
        Dictionary<string, string> news = JsonConvert.DeserializeObject<Dictionary<string, string>>(req.content);
        ExceptionHandler.ShowPopUp(news["title"], news["message"]);
    }

    public static async Task PostErrorReport(ExceptionData e)
    {
        // A failed report is dropped: logging it as an error would raise a new report.
        try
        {
            await client.PostAsync(apiUrl + "error", new StringContent(JsonConvert.SerializeObject(e), Encoding.UTF8, "application/json"));
        }
        catch { }
    }
}
