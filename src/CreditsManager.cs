/*
 * Shows a privacy statement in the credits text and offers button handlers that open web pages and
 * chat links. Start reads the statement from the game's data folder and expands its short markup
 * tags into TextMeshPro rich-text tags before showing it. CreditsManager passes chat links on to
 * the static QuaroLia class. QuaroLia's nested DiscordMinisterium keeps a fixed list of developer
 * records and finds them by username or id. Every link is opened by passing a string to
 * Process.Start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CreditsManager : MonoBehaviour {
    
    /// <summary>
    /// Must be assigned in the Inspector, because Start writes to it without a null check.
    /// </summary>
    [SerializeField] public TextMeshProUGUI txt_credits = null;

    private void Start()
    {
        // Reads the whole file at once, so a missing file throws here and the text stays
        // unchanged. Each short tag maps to rich-text tags, so "<title>Hi</title>" becomes
        // "<b><smallcaps><size=50>Hi</b></smallcaps></size>". Opening and closing tags are
        // replaced separately, so an unmatched tag is still expanded on its own.
        txt_credits.text = System.IO
            .File.ReadAllText(System.IO.Path.Combine(Application.dataPath, "Datenschutzerklärung.txt"))
            .Replace("<sm>", "<smallcaps>")
            .Replace("</sm>", "</smallcaps>")
            .Replace("<uc>", "<uppercase>")
            .Replace("</uc>", "</uppercase>")
            .Replace("<title>", "<b><smallcaps><size=50>")
            .Replace("</title>", "</b></smallcaps></size>")
            .Replace("<sub:>", "<b><cspace=-2><size=28>")
            .Replace("</sub:>", "</b></cspace></size>")
            ;
    }

    public void OpenCreditsUnity()
    {
        System.Diagnostics.Process.Start("https://unity.com/");
    }
    public void OpenCreditsBlender()
    {
        System.Diagnostics.Process.Start("https://www.blender.org/");
    }
    public void OpenCreditsCanva()
    {
        System.Diagnostics.Process.Start("https://www.canva.com");
    }
    public void OpenCreditsDiscord()
    {
        System.Diagnostics.Process.Start("https://discord.com/");
    }
    public void OpenCreditsWebsite()
    {
        System.Diagnostics.Process.Start(QuaroLia.websiteUrl);
    }
    /// <summary>
    /// Passes the given string unchanged to Process.Start, so the caller decides whether it is a
    /// web address or another target.
    /// </summary>
    public void OpenLink(string url)
    {
        System.Diagnostics.Process.Start(url);
    }


    /// <summary>
    /// name must equal a developer's username exactly, since the comparison is case-sensitive.
    /// GetDeveloper yields null when nothing matches.
    /// </summary>
    public void ContactDeveloper(string name)
    {
        QuaroLia.DiscordMinisterium.OpenDeveloper(QuaroLia.DiscordMinisterium.GetDeveloper(name));
    }
    public void ContactDiscordMinisterium()
    {
        QuaroLia.DiscordMinisterium.OpenDiscordMinisterium();
    }
    public void JoinQuaroLia()
    {
        QuaroLia.OpenInvitation();
    }
}

public class QuaroLia
{
    public static readonly string invitationLink = "https://discord.gg/example-invite";
    public static readonly string ServerLink = "discord://discord.com/channels/000000000000000001";
    public static readonly string websiteUrl = "https://team.example/";
    public static readonly string githubUrl = "https://github.com/example-team/";

    public static void OpenQuaroLia()
    {
        System.Diagnostics.Process.Start(ServerLink);
    }
    public static void OpenInvitation()
    {
        System.Diagnostics.Process.Start(invitationLink);
    }

    public class DiscordMinisterium
    {
        public static readonly string channelID = "discord://discord.com/channels/000000000000000001/000000000000000002/000000000000000003";
        public static readonly string userUrl = "discord://discord.com/users/";
        public static readonly Developer dev_ElviLix = new Developer() { username = "DevAlpha", discriminator = "0001", id = "100000000000000001" };
        public static readonly Developer dev_DorvaVo = new Developer() { username = "DevBeta", discriminator = "0002", id = "100000000000000002" };
        public static readonly Developer dev_Evmevan = new Developer() { username = "DevGamma", discriminator = "0003", id = "100000000000000003" };
        public static readonly Developer dev_BockWurst = new Developer() { username = "DevDelta", discriminator = "0004", id = "100000000000000004" };
        /// <summary>
        /// This list is not readonly, so other code may replace or extend it. Both lookups scan it
        /// in order and return the first match.
        /// </summary>
        public static List<Developer> developers = new List<Developer>() { dev_ElviLix, dev_DorvaVo, dev_Evmevan, dev_BockWurst };

        public static Developer GetDeveloper(string name)
        {
            foreach (Developer dev in developers)
            {
                if (dev.username == name) return dev;
            }
            return null;
        }
        public static Developer GetDeveloperById(string id)
        {
            foreach (Developer dev in developers)
            {
                if (dev.id == id) return dev;
            }
            return null;
        }
        /// <summary>
        /// Builds the profile link by appending the id to userUrl, so dev must not be null.
        /// </summary>
        public static void OpenDeveloper(Developer dev)
        {
            System.Diagnostics.Process.Start(userUrl + dev.id);
        }
        public static void OpenDiscordMinisterium()
        {
            System.Diagnostics.Process.Start(channelID);
        }

        /// <summary>
        /// Plain data record. The lookups read only username and id, and no method in this class
        /// reads discriminator.
        /// </summary>
        public class Developer
        {
            public string username;
            public string discriminator;
            public string id;
        }
    }
}
