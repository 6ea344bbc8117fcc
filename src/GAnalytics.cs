/*
 * Reports app usage to Google Analytics through the GoogleAnalyticsV4 instance. The component
 * keeps one session open while the app is in the foreground: it starts the session in Start and on
 * resume, and stops it on pause or quit, with isSession guarding against double starts or stops.
 * Static helpers turn screens, click types and game pack types into category, action and label
 * strings, and LogCharge turns a purchase into an item record plus a transaction record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GAnalytics : MonoBehaviour {
    /// <summary>
    /// Chooses the category and label wording in LogEvent_Click; the pack name in the label comes
    /// from m_clickList.
    /// </summary>
    public enum ClickType {
        GCL,    // GameChoice List Select
        GC,     // GameChoice ExecGame
        GWV,    // GameWebView
        GB,     // GameBuyView
        GPDB,   // PackDetailBuy
        TOL,    // TopOshirase Link
        TOP     // TopPoppu Link
    };

    /// <summary>
    /// True while StartSession has been called without a matching StopSession.
    /// </summary>
    private bool isSession = false;

    void Start() {
        if (!this.isSession) {
            GoogleAnalyticsV4.instance.StartSession ();
            this.isSession = true;
        }
    }

    /// <summary>
    /// A pause stops the session and a resume starts a new one, so each foreground period gets its
    /// own session.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            if (this.isSession) {
                GoogleAnalyticsV4.instance.StopSession ();
                this.isSession = false;
            }
        } else {
            if (!this.isSession) {
                GoogleAnalyticsV4.instance.StartSession ();
                this.isSession = true;
            }
        }
    }

    void OnApplicationQuit() {
        if (this.isSession) {
            GoogleAnalyticsV4.instance.StopSession ();
            this.isSession = false;
        }
    }

    /// <summary>
    /// Sends a fixed screen name for six parts; any other ePart sends nothing.
    /// </summary>
    public static void LogScreen(ePart type) {
        if (type == ePart.Title) {
            GoogleAnalyticsV4.instance.LogScreen ("Top");
        }
        if (type == ePart.Menu) {
            GoogleAnalyticsV4.instance.LogScreen ("Menu");
        }
        if (type == ePart.FavoriteDetail) {
            GoogleAnalyticsV4.instance.LogScreen ("Favorite");
        }
        if (type == ePart.GamePackList) {
            GoogleAnalyticsV4.instance.LogScreen ("List");
        }
        if (type == ePart.GameMain) {
            GoogleAnalyticsV4.instance.LogScreen ("Game");
        }
        if (type == ePart.ShopList) {
            GoogleAnalyticsV4.instance.LogScreen ("Pack Detail");
        }
    }

    public static void LogLoading(ePart type, long time) {
    }

    public static void LogDownloading(AssetBundleID type, long time, bool error) {
    }

    public static void LogEvent_StartGame(GamePackType type, int itemIndex) {
    }

    /// <summary>
    /// Generic click and view events with a fixed action string and a value of 1; the caller
    /// supplies the category and label.
    /// </summary>
    public static void LogEvent_Click(string category, string label) {
        GoogleAnalyticsV4.instance.LogEvent (category, "onclick", label, 1);
    }
    public static void LogEvent_View(string category, string label) {
        GoogleAnalyticsV4.instance.LogEvent (category, "view", label, 1);
    }

    public static void LogEvent_Game(string strAction, string strLabel, long num) {
        GoogleAnalyticsV4.instance.LogEvent("Game", strAction, strLabel, num);
    }
        
    /// <summary>
    /// Same as the three-argument overload with no suffix.
    /// </summary>
    public static void LogEvent_Click(ClickType type, GamePackType gpt) {
        LogEvent_Click(type, gpt, string.Empty);
    }

    /// <summary>
    /// A pack type that is unknown or has an empty name sends nothing. The click type decides the
    /// category and where the pack name sits in the label. For example, GC with N1_tabemono and
    /// strSub "2" sends the label "Tabemono 2" under GameChoice. strSub is used only for GC.
    /// </summary>
    public static void LogEvent_Click(ClickType type, GamePackType gpt, string strSub) {
        string strFirst;
        if (GAnalytics.m_clickList.TryGetValue(gpt, out strFirst)) {
            if (string.IsNullOrEmpty(strFirst)) {
                return;
            }
            if (type == ClickType.GCL) {
                GoogleAnalyticsV4.instance.LogEvent("GameChoice", "onclick", "List "+strFirst, 1);
            }
            if (type == ClickType.GC) {
                if (string.IsNullOrEmpty(strSub)) {
                    GoogleAnalyticsV4.instance.LogEvent("GameChoice", "onclick", strFirst, 1);
                }
                else {
                    GoogleAnalyticsV4.instance.LogEvent("GameChoice", "onclick", strFirst+" "+strSub, 1);
                }
            }
            if (type == ClickType.GWV) {
                GoogleAnalyticsV4.instance.LogEvent("Game", "onclick", strFirst+" WebView", 1);
            }
            if (type == ClickType.GB) {
                GoogleAnalyticsV4.instance.LogEvent("Game", "onclick", strFirst+" Buy", 1);
            }
            if (type == ClickType.GPDB) {
                GoogleAnalyticsV4.instance.LogEvent("Game", "onclick", "Pack Detail "+strFirst+" Buy", 1);
            }
            if (type == ClickType.TOL) {
                GoogleAnalyticsV4.instance.LogEvent("Select", "onclick", "Oshirase Link " + strFirst, 1);
            }
            if (type == ClickType.TOP) {
                GoogleAnalyticsV4.instance.LogEvent("Select", "onclick", "Popup Link "+strFirst, 1);
            }
        }
    }

    /// <summary>
    /// Maps a pack type to the name used in click labels; LogEvent_Click logs nothing for types
    /// missing here.
    /// </summary>
    private static Dictionary<GamePackType, string> m_clickList = new Dictionary<GamePackType, string> () {
        {GamePackType.N0_otamesi, "Otameshi"},
        {GamePackType.N1_tabemono, "Tabemono"},
        {GamePackType.N2_norimono, "Norimono"},
        {GamePackType.N3_doubutu, "Doubutsu"},
        {GamePackType.N4_seikatu, "Seikatsu"},
        {GamePackType.N5_sizen, "Shizen"},
        {GamePackType.N6_color, "Iro"}
    };

    /// 消費返金：20160821
    private static Dictionary<ChargeType, string[]> m_lcList = new Dictionary<ChargeType, string[]> () {
        {ChargeType.Item_tabemono, new string[4]{ "TRANS003", "Tabemono", "Tabemono", "GamePack" }},
        {ChargeType.Item_norimono, new string[4]{ "TRANS002", "Norimono", "Norimono", "GamePack" }},
        {ChargeType.Item_doubutu, new string[4]{ "TRANS004", "Doubutsu", "Doubutsu", "GamePack" }},
        {ChargeType.Item_seikatu, new string[4]{ "TRANS001", "Seikatsu", "Seikatsu", "GamePack" }},
        {ChargeType.Item_sizen, new string[4]{ "TRANS005", "Shizen", "Shizen", "GamePack" }},
        {ChargeType.Item_color, new string[4]{ "TRANS006", "Iro", "Iro", "GamePack" }}
    };

    /// <summary>
    /// Element 0 of the m_lcList entry is the first argument of both LogItem and LogTransaction.
    /// Elements 1 and 2 come next in LogItem, and element 3 is the last string in LogItem and the
    /// second in LogTransaction. Charge types without an entry log nothing.
    /// </summary>
    public static void LogCharge(ChargeType type, string orderId) {
        /// 消費返金：20160821
        float returnRate = 0.08f;
        // The rate rises from 0.08 to 0.10 once local time reaches a fixed cutoff.
        if (System.DateTime.Now.CompareTo (new System.DateTime (2017, 4, 1, 0, 0, 0)) >= 0) {
            returnRate = 0.10f;
        }

        // An empty order id returns before anything is sent.
        if (string.IsNullOrEmpty (orderId)) {
            return;
        }

        GamePackData gpd = GlobalGameData.Instance.GetGamePackData(type);
        if (gpd == null) {
            return;
        }
        int salesPrice =  gpd.GetGamePackPrice (System.DateTime.Now);
        // The result is floored after multiplying; for example, a price of 360 at 0.08 gives 28.8,
        // which is logged as 28.
        float returnPrice = Mathf.Floor((float)salesPrice * returnRate);
        string[] gtm;
        if (m_lcList.TryGetValue(type, out gtm)) {
            if (gtm != null) {
                GoogleAnalyticsV4.instance.LogItem(gtm[0], gtm[1], gtm[2], gtm[3], salesPrice, 1, "JPY");
                GoogleAnalyticsV4.instance.LogTransaction(gtm[0], gtm[3], salesPrice, returnPrice , 0, "JPY");
            }
        }
    }
}
