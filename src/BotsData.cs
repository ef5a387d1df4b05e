/*
 * Loads a list of leaderboard bots from an XML resource into a static singleton and turns them
 * into leaderboard entries. Init asks ResourceManager to load the file, and XmlLoadEventHandler
 * either deserializes it or stores an empty instance, which is when pIsReady becomes true. Callers
 * should wait for pIsReady before using either GetBotsData overload, because both add no bots
 * while mInstance is null. Save builds a one-bot instance and writes it out with XmlSerializer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.IO;
using SelneRa;

[Serializable]
[XmlRoot(ElementName = "Bot", Namespace = "")]
public class CGBot
{
    [XmlElement(ElementName = "Name")]
    public string Name;

    [XmlElement(ElementName = "MovesRemaining")]
    public int MovesLeft;

    [XmlElement(ElementName = "PlayerID")]
    public string PlayerID;
}

[Serializable]
[XmlRoot(ElementName = "BotsData", Namespace = "")]
public class BotsData
{
    [XmlArrayAttribute(ElementName = "Bots")]
    public List<CGBot> Bots;
    
    /// <summary>
    /// Shared by all static members and null until the load callback stores a result.
    /// </summary>
    private static BotsData mInstance;

    #region Callback
    private static void XmlLoadEventHandler(ResourceEvent inEvent, string inURL, object inObject, object inUserData)
    {
        if (inEvent.Equals(ResourceEvent.COMPLETE))
        {
            try
            {
                mInstance = Utilities.DeserializeFromXml<BotsData>((string)inObject, inURL);
                // A null deserialization result still becomes an empty instance, so pIsReady turns
                // true, and its null Bots list makes GetBotsData add no bots.
                if (mInstance == null)
                {
                    mInstance = new BotsData();
                }
            }
            catch (Exception e)
            {
                CGDebug.LogError("Failed to load : " + inURL + "\n Message : " + e.Message);
                // After a parse exception a new load is requested with this same handler, so
                // mInstance stays null until a later attempt completes or errors.
                ResourceManager.Load("BotsData", XmlLoadEventHandler);
            }

        }
        else if (inEvent.Equals(ResourceEvent.ERROR))
        {
            CGDebug.LogError("Failed to load file : " + inURL);
            // On a resource error an empty instance is stored so that pIsReady still turns true
            // and waiting callers can move on.
            mInstance = new BotsData();
        }
    }
    #endregion

    public static BotsData pInstance
    {
        get { return mInstance; }
    }

    public static bool pIsReady
    {
        get
        {
            return mInstance != null;
        }
    }

    public static void Init()
    {
        // mInstance stays null while a load is in flight, so a second call before the callback
        // fires starts another load.
        if(mInstance == null)
        {
            ResourceManager.Load("BotsData.xml", XmlLoadEventHandler);
        }
    }

    /// <summary>
    /// Copies bots in file order and stops once numBots entries are taken. The counter is checked
    /// after it is incremented, so -1 or 0 never match and all bots are copied. Example: bots A(5),
    /// B(9), C(7) with numBots 2 take A and B, and the sort returns B then A.
    /// </summary>
    public static List<LeaderboardEntryVO> GetBotsData(int numBots = -1)
    {
        List<LeaderboardEntryVO> list = new List<LeaderboardEntryVO>();
        if (mInstance != null && mInstance.Bots != null)
        {
            int currentSize = 0;
            foreach (CGBot bot in mInstance.Bots)
            {
                LeaderboardEntryVO entry = new LeaderboardEntryVO();
                entry.firstName = bot.Name;
                entry.movesLeft = bot.MovesLeft;
                entry.facebookId = bot.PlayerID;

                list.Add(entry);

                currentSize++;
                if (currentSize == numBots)
                {
                    break;
                }
            }
        }

        // sort the list by moves left, highest first
        list.Sort((LeaderboardEntryVO lb1, LeaderboardEntryVO lb2) => { return lb2.movesLeft.CompareTo(lb1.movesLeft); });

        return list;
    }
    
    /// <summary>
    /// Appends up to numBots randomly drawn bots to the caller's list and then sorts the whole list
    /// by moves, highest first. The loop stops after 50 draws, so with few bots or many repeats it
    /// can add fewer than asked. With the default -1 the count never matches, and all 50 draws run.
    /// </summary>
    public static void GetBotsData(ref List<LeaderboardEntryVO> inLeaderboard, int numBots = -1)
    {
        if (mInstance != null && mInstance.Bots != null)
        {
            int createdCount = 0;
            int tryCount = 0;
            while (createdCount != numBots && tryCount < 50)
            {
                tryCount++;
                CGBot bot = mInstance.Bots[UnityEngine.Random.Range(0, mInstance.Bots.Count)];
                // Bots appended in earlier iterations are already in inLeaderboard, so a bot drawn
                // twice is skipped by this PlayerID check.
                LeaderboardEntryVO leaderboard = inLeaderboard.Find((LeaderboardEntryVO e) => { return e.facebookId == bot.PlayerID; });
                if (leaderboard != null)
                {
                    continue;
                }

                leaderboard = new LeaderboardEntryVO();
                leaderboard.firstName = bot.Name;
                leaderboard.movesLeft = bot.MovesLeft;
                leaderboard.facebookId = bot.PlayerID;

                inLeaderboard.Add(leaderboard);
                createdCount++;
            }
        }

        // sort the list by moves left, highest first
        inLeaderboard.Sort((LeaderboardEntryVO lb1, LeaderboardEntryVO lb2) => { return lb2.movesLeft.CompareTo(lb1.movesLeft); });
    }

    private static void Save()
    {
        // Save replaces the loaded singleton with this one-bot sample before writing it.
        mInstance = new BotsData();
        mInstance.Bots = new List<CGBot>();
       
        CGBot bot = new CGBot();
        bot.MovesLeft = 10;
        bot.Name = "Bot1";
        bot.PlayerID = "dsdsdsds";

        mInstance.Bots.Add(bot);

        using (StreamWriter sw = new StreamWriter("Assets/Data_Android/botsdata.xml"))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(BotsData));
            serializer.Serialize(sw, mInstance);
            sw.Flush();
        }
    }
}
