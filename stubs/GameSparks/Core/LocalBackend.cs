// Stand-in for the GameSparks service itself: an in-process backend that keeps players (device login, display name, currencies,
// saved cards/decks/hero, cloud timers, platoons and their team chat, feedback) in GameSparks.json in the working folder and answers
// the requests and event keys the game sends. The file is read again for every request, so two runs (two devices) share one backend;
// messages for a player (team chat, join-team) wait in the file until that player's run picks them up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>
    /// Serves requests with its own time and message delivery, which differ from the GameSparks
    /// service: time comes from Now, built on the engine's clock rather than the wall clock, and a
    /// player's messages are fetched by Runner polling the file rather than pushed over a live
    /// connection as they are sent.
    /// </summary>
    public static class LocalBackend
    {
        const string FileName = "GameSparks.json";
        static readonly string[] Currencies = { "coin", "etherBlock", "medals", "playerCumulativeScore" };

        static JObject state;
        static string currentPlayerId;
        static long startClock;
        static readonly List<Action> pending = new List<Action>();
        static Runner runner;
        static int requestCount;

        /// <summary>Forgets the loaded state, the logged-in player and undelivered answers (the file stays, like PlayerPrefs).</summary>
        public static void Reset()
        {
            state = null;
            startClock = 0;
            currentPlayerId = null;
            pending.Clear();
        }

        static JObject State
        {
            get
            {
                if (state == null)
                {
                    state = File.Exists(FileName) ? JObject.Parse(File.ReadAllText(FileName)) : new JObject();
                    foreach (string table in new[] { "players", "devices", "platoons" })
                        if (state[table] == null)
                            state[table] = new JObject();
                    if (startClock == 0)
                        startClock = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                }
                return state;
            }
        }

        static void Save()
        {
            File.WriteAllText(FileName + ".tmp", State.ToString());
            File.Move(FileName + ".tmp", FileName, true);
        }

        /// <summary>Server time in seconds: the wall clock when the state was loaded, advanced by the engine's clock.</summary>
        static long Now()
        {
            // Example: the first load happens 30 s after the game starts, at wall time T, so
            // startClock is T and this gives T+30, which runs 30 s ahead of the wall clock. A
            // larger value saved under "clock" by another run wins through Math.Max, so the stored
            // time does not go back. A GameSparks server simply reports its own current time.
            long now = Math.Max(startClock + (long)Time.realtimeSinceStartup, (long?)State["clock"] ?? 0);
            State["clock"] = now;
            return now;
        }

        internal static void Deliver(Action answer)
        {
            pending.Add(answer);
            if (runner == null)
            {
                GameObject go = new GameObject("GameSparksLocalBackend");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
        }

        class Runner : MonoBehaviour
        {
            void Update()
            {
                // One answer a frame, in the order sent, as they come over a network one after another. Each answer is its own
                // callback, as the service dispatches them: one that throws does not drop the others.
                if (pending.Count > 0)
                {
                    Action answer = pending[0];
                    pending.RemoveAt(0);
                    try
                    {
                        answer();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                // Polling happens at most once every ten frames, only after a sent request has
                // created the Runner, and only for a logged-in player, so a team chat line can
                // arrive well after it was sent; GameSparks pushes it to connected members
                // straight away.
                if (Time.frameCount % 10 == 0)
                    DeliverMessages();
            }
        }

        /// <summary>Hands the logged-in player's waiting messages to the handler registered for their class.</summary>
        static void DeliverMessages()
        {
            if (currentPlayerId == null || !File.Exists(FileName))
                return;
            JArray messages;
            using (Lock())
                messages = TakeMessages();
            foreach (JObject message in messages)
            {
                Func<GSData, GSMessage> handler;
                IDictionary<string, object> data = (IDictionary<string, object>)GSJson.From(message.ToString());
                if (GSMessage.handlers.TryGetValue((string)message["@class"], out handler))
                    handler(new GSData(data)).NotifyListeners();
            }
        }

        // The server's clock goes on while this run plays, whether or not it sends anything.
        static JArray TakeMessages()
        {
            state = null;
            Now();
            JArray messages = CurrentPlayer()["messages"] as JArray ?? new JArray();
            CurrentPlayer()["messages"] = new JArray();
            Save();
            return messages;
        }

        static void Send(string playerId, JObject message)
        {
            JObject player = (JObject)State["players"][playerId];
            JArray messages = player["messages"] as JArray ?? new JArray();
            messages.Add(message);
            player["messages"] = messages;
        }

        // Two runs share the file: each reads, changes and writes it while holding the lock file.
        static FileStream Lock()
        {
            while (true)
            {
                try
                {
                    return new FileStream(FileName + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    System.Threading.Thread.Sleep(5);
                }
            }
        }

        internal static IDictionary<string, object> Handle(IDictionary<string, object> request)
        {
            using (Lock())
                return Answer(request);
        }

        static IDictionary<string, object> Answer(IDictionary<string, object> request)
        {
            string type = request["@class"] as string;
            state = null;
            Dictionary<string, object> response = new Dictionary<string, object>();
            response["@class"] = type.Replace("Request", "Response");
            response["requestId"] = (++requestCount).ToString();
            JObject player = null;
            if (type != ".DeviceAuthenticationRequest")
            {
                player = CurrentPlayer();
                if (player == null)
                {
                    response["error"] = new Dictionary<string, object> { { "authentication", "NOTAUTHORIZED" } };
                    return response;
                }
            }
            Dictionary<string, object> scriptData = new Dictionary<string, object>();
            string error = null;
            switch (type)
            {
                case ".DeviceAuthenticationRequest":
                    player = DeviceLogin(request, response);
                    break;
                case ".ChangeUserDetailsRequest":
                    if (request.ContainsKey("displayName"))
                        player["displayName"] = request["displayName"] as string;
                    break;
                case ".AccountDetailsRequest":
                    response["userId"] = (string)player["userId"];
                    response["displayName"] = (string)player["displayName"];
                    Dictionary<string, object> currencies = new Dictionary<string, object>();
                    foreach (string c in Currencies)
                        currencies[c] = (long)player["currencies"][c];
                    response["currencies"] = currencies;
                    break;
                case ".LogEventRequest":
                    error = LogEvent(player, request, scriptData);
                    break;
                case ".SendTeamChatMessageRequest":
                case ".ListTeamChatRequest":
                    error = TeamChat(player, type, request, response);
                    break;
                default:
                    error = "UNKNOWN_REQUEST";
                    break;
            }
            if (error != null)
                response["error"] = new Dictionary<string, object> { { type == ".LogEventRequest" ? "eventKey" : "@class", error } };
            else if (scriptData.Count > 0)
                response["scriptData"] = scriptData;
            Save();
            return response;
        }

        static JObject CurrentPlayer()
        {
            if (currentPlayerId == null)
                return null;
            return State["players"][currentPlayerId] as JObject;
        }

        static JObject DeviceLogin(IDictionary<string, object> request, Dictionary<string, object> response)
        {
            string deviceId = request.ContainsKey("deviceId") ? request["deviceId"] as string : "";
            JObject devices = (JObject)State["devices"];
            JObject players = (JObject)State["players"];
            bool newPlayer = devices[deviceId] == null;
            if (newPlayer)
            {
                string id = (players.Count + 1).ToString("x24");
                JObject currencies = new JObject();
                foreach (string c in Currencies)
                    currencies[c] = 0L;
                string name = request.ContainsKey("displayName") ? request["displayName"] as string : null;
                players[id] = new JObject
                {
                    { "userId", id },
                    { "displayName", name ?? deviceId },
                    { "currencies", currencies },
                    { "timers", new JObject() },
                    { "data", new JObject() }
                };
                devices[deviceId] = id;
            }
            currentPlayerId = (string)devices[deviceId];
            JObject player = (JObject)players[currentPlayerId];
            // Messages reach players while they are connected; what was sent before this login is read from its source.
            player["messages"] = new JArray();
            if (player["lastLoginTime"] != null)
                player["previousLoginTime"] = player["lastLoginTime"];
            player["lastLoginTime"] = Now();
            response["userId"] = currentPlayerId;
            response["displayName"] = (string)player["displayName"];
            response["newPlayer"] = newPlayer;
            return player;
        }

        static string Attribute(IDictionary<string, object> request, string name)
        {
            object value;
            request.TryGetValue(name, out value);
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        static long Number(IDictionary<string, object> request, string name)
        {
            object value;
            request.TryGetValue(name, out value);
            long number;
            if (value is long)
                return (long)value;
            return long.TryParse(value as string, out number) ? number : 0;
        }

        static string LogEvent(JObject player, IDictionary<string, object> request, Dictionary<string, object> scriptData)
        {
            string key = Attribute(request, "eventKey");
            JObject data = (JObject)player["data"];
            switch (key)
            {
                case "RESOURCE_CREDIT":
                case "RESOURCE_DEBIT":
                {
                    string resource = Attribute(request, "resourceType");
                    JObject currencies = (JObject)player["currencies"];
                    if (resource == null || currencies[resource] == null)
                        return "INVALID";
                    long amount = Number(request, "resourceAmount");
                    long value = (long)currencies[resource] + (key == "RESOURCE_CREDIT" ? amount : -amount);
                    currencies[resource] = value < 0 ? 0 : value;
                    return null;
                }
                case "SAVE_PLAYER_CARDS":
                    data["cards"] = new JObject { { "cardsLevel", Attribute(request, "cardsLevel") }, { "cardsCollected", Attribute(request, "cardsCollected") } };
                    return null;
                case "GET_PLAYER_CARDS":
                    scriptData["cardsInfo"] = Stored(data, "cards");
                    return null;
                case "SAVE_PLAYER_DECKS":
                    data["decks"] = new JObject
                    {
                        { "cards", Attribute(request, "cards") }, { "cards1", Attribute(request, "cards1") },
                        { "cards2", Attribute(request, "cards2") }, { "cards3", Attribute(request, "cards3") }
                    };
                    return null;
                case "GET_PLAYER_DECKS":
                    scriptData["decksInfo"] = Stored(data, "decks");
                    return null;
                case "SAVE_SELECTED_CHARACTER":
                    data["selectedCharacter"] = new JObject { { "selectedCharacter", Attribute(request, "selectedCharacter") } };
                    return null;
                case "GET_SELECTED_CHARACTER":
                    scriptData["selectedCharacterInfo"] = Stored(data, "selectedCharacter");
                    return null;
                case "SET_TIMER_START_POINT":
                case "RESET_TIMER_LENGTH":
                case "GET_TIMER_REMAINING_TIME":
                    return TimerEvent(player, key, request, scriptData);
                case "GET_LAST_LOGIN_TIME":
                    if (player["previousLoginTime"] != null)
                        scriptData["lastLoginTime"] = (long)player["previousLoginTime"];
                    scriptData["serverTimeNow"] = Now();
                    return null;
                case "PLAYER_FEEDBACK_MESSAGE":
                    JArray feedback = data["feedback"] as JArray ?? new JArray();
                    feedback.Add(Attribute(request, "feedbackMessage"));
                    data["feedback"] = feedback;
                    return null;
                case "REGISTER_PLATOON":
                case "GET_PLATOON_LIST":
                case "PLATOON_WAITING_AREA":
                case "GET_PLATOON_WAITING_AREA":
                case "REMOVE_FROM_WAITING_AREA":
                case "ACCEPT_PLATOON_REQUEST":
                case "REMOVE_MEMBER":
                case "REMOVE_PLATOON_BY_NAME":
                case "TEAM_LIST":
                case "TEAM_OWNER_LEAVES":
                    return PlatoonEvent(player, key, request, scriptData);
                default:
                    return "INVALID";
            }
        }

        /// <summary>The platoon the player owns or belongs to, or null.</summary>
        static JObject PlatoonOf(string playerId)
        {
            foreach (JProperty p in ((JObject)State["platoons"]).Properties())
                foreach (JToken member in (JArray)p.Value["members"])
                    if ((string)member == playerId)
                        return (JObject)p.Value;
            return null;
        }

        static Dictionary<string, object> Summary(JObject platoon)
        {
            return new Dictionary<string, object>
            {
                { "platoonID", (string)platoon["platoonID"] }, { "platoonName", (string)platoon["platoonName"] },
                { "platoonType", (string)platoon["platoonType"] }, { "platoonDescription", (string)platoon["platoonDescription"] },
                { "platoonRequiredTrophies", (long)platoon["platoonRequiredTrophies"] }, { "owner", (string)platoon["owner"] },
                { "membersCount", (long)((JArray)platoon["members"]).Count }
            };
        }

        static JToken WaitingEntry(JObject platoon, string memberId)
        {
            foreach (JToken entry in (JArray)platoon["waiting"])
                if ((string)entry["memberID"] == memberId)
                    return entry;
            return null;
        }

        /// <summary>Platoons (teams with an owner, members and, for closed ones, a waiting area) by the generated event classes.</summary>
        static string PlatoonEvent(JObject player, string key, IDictionary<string, object> request, Dictionary<string, object> scriptData)
        {
            string me = (string)player["userId"];
            JObject platoons = (JObject)State["platoons"];
            string platoonId = Attribute(request, key == "REMOVE_MEMBER" ? "teamId" : "platoonID");
            JObject platoon = string.IsNullOrEmpty(platoonId) ? null : platoons[platoonId] as JObject;
            string memberId = Attribute(request, key == "REMOVE_MEMBER" ? "playerToRemoveId" : "memberID");
            switch (key)
            {
                case "REGISTER_PLATOON":
                {
                    string type = Attribute(request, "platoonType");
                    if (string.IsNullOrEmpty(platoonId) || string.IsNullOrEmpty(type))
                        return "REQUIRED";
                    if (type != "open" && type != "closed")
                        return "INVALID";
                    if (platoon != null)
                        return "NOT_UNIQUE";
                    JObject current = PlatoonOf(me);
                    if (current != null)
                        return (string)current["owner"] == me ? "MAX_OWNED_REACHED" : "MAX_TEAMS_REACHED";
                    platoons[platoonId] = new JObject
                    {
                        { "platoonID", platoonId }, { "platoonName", Attribute(request, "platoonName") ?? platoonId }, { "platoonType", type },
                        { "platoonDescription", Attribute(request, "platoonDescription") ?? "" },
                        { "platoonRequiredTrophies", Number(request, "platoonRequiredTrophies") }, { "owner", me },
                        { "members", new JArray(me) }, { "waiting", new JArray() }, { "chat", new JArray() }
                    };
                    return null;
                }
                case "GET_PLATOON_LIST":
                {
                    List<object> list = new List<object>();
                    foreach (JProperty p in platoons.Properties())
                        if (list.Count < Number(request, "platoonsToRetrieve"))
                            list.Add(Summary((JObject)p.Value));
                    scriptData["platoons"] = list;
                    return null;
                }
                case "TEAM_LIST":
                {
                    JObject mine = PlatoonOf(me);
                    if (mine == null)
                        return null;
                    Dictionary<string, object> team = Summary(mine);
                    List<object> members = new List<object>();
                    foreach (JToken id in (JArray)mine["members"])
                        members.Add(new Dictionary<string, object> { { "id", (string)id }, { "displayName", (string)State["players"][(string)id]["displayName"] } });
                    team["members"] = members;
                    scriptData["team"] = team;
                    return null;
                }
            }
            if (platoon == null)
                return string.IsNullOrEmpty(platoonId) ? "REQUIRED" : "INVALID";
            bool owner = (string)platoon["owner"] == me;
            JArray platoonMembers = (JArray)platoon["members"];
            switch (key)
            {
                case "PLATOON_WAITING_AREA":
                    if (PlatoonOf(memberId) != null)
                        return "MAX_TEAMS_REACHED";
                    if (WaitingEntry(platoon, memberId) != null)
                        return "CLAN_REQUEST";
                    ((JArray)platoon["waiting"]).Add(new JObject
                    {
                        { "memberID", memberId }, { "memberName", Attribute(request, "memberName") }, { "memberTrophies", Number(request, "memberTrophies") }
                    });
                    return null;
                case "GET_PLATOON_WAITING_AREA":
                {
                    if (!owner)
                        return "NOT_OWNER";
                    List<object> waiting = new List<object>();
                    foreach (JToken entry in (JArray)platoon["waiting"])
                        waiting.Add(GSJson.From(entry.ToString()));
                    scriptData["waitingArea"] = waiting;
                    return null;
                }
                case "REMOVE_FROM_WAITING_AREA":
                    if (!owner && memberId != me)
                        return "NOT_OWNER";
                    JToken declined = WaitingEntry(platoon, memberId);
                    if (declined != null)
                        declined.Remove();
                    return null;
                case "ACCEPT_PLATOON_REQUEST":
                {
                    // An open platoon takes whoever joins; a closed one takes only those its owner accepts from the waiting area.
                    JToken request0 = WaitingEntry(platoon, memberId);
                    if ((string)platoon["platoonType"] == "closed" && (!owner || request0 == null))
                        return owner ? "NOT_MEMBER" : "NOT_OWNER";
                    if (memberId == null || State["players"][memberId] == null)
                        return "REQUIRED";
                    if (PlatoonOf(memberId) != null)
                        return "MAX_TEAMS_REACHED";
                    if (request0 != null)
                        request0.Remove();
                    platoonMembers.Add(memberId);
                    Send(memberId, new JObject { { "@class", ".ScriptMessage_JoinTeamMessage" }, { "data", new JObject { { "platoonID", platoonId } } } });
                    return null;
                }
                case "REMOVE_MEMBER":
                    // The owner removes a member; a member removes only himself (leaves).
                    if (!owner && memberId != me)
                        return "NOT_OWNER";
                    if (memberId == (string)platoon["owner"] || !platoonMembers.Any(m => (string)m == memberId))
                        return "NOT_MEMBER";
                    platoonMembers.First(m => (string)m == memberId).Remove();
                    return null;
                case "TEAM_OWNER_LEAVES":
                    if (!owner)
                        return "NOT_OWNER";
                    platoonMembers.First(m => (string)m == me).Remove();
                    if (platoonMembers.Count == 0)
                        platoon.Parent.Remove();
                    else
                        platoon["owner"] = platoonMembers[0];
                    return null;
                case "REMOVE_PLATOON_BY_NAME":
                    if (!owner)
                        return "NOT_OWNER";
                    platoon.Parent.Remove();
                    return null;
            }
            return "INVALID";
        }

        /// <summary>The chat of the player's platoon: a sent message reaches every member as a TeamChatMessage.</summary>
        static string TeamChat(JObject player, string type, IDictionary<string, object> request, Dictionary<string, object> response)
        {
            string me = (string)player["userId"];
            JObject platoon = ((JObject)State["platoons"])[Attribute(request, "teamId") ?? ""] as JObject;
            if (platoon == null)
                return "INVALID";
            JArray members = (JArray)platoon["members"];
            if (!members.Any(m => (string)m == me))
                return "NOT_MEMBER";
            JArray chat = (JArray)platoon["chat"];
            if (type == ".ListTeamChatRequest")
            {
                List<object> newestFirst = new List<object>();
                for (int i = chat.Count - 1; i >= 0 && newestFirst.Count < Number(request, "entryCount"); i--)
                    newestFirst.Add(GSJson.From(chat[i].ToString()));
                response["chatMessages"] = newestFirst;
                return null;
            }
            JObject entry = new JObject
            {
                { "id", (long)chat.Count }, { "fromId", me }, { "who", (string)player["displayName"] },
                { "message", Attribute(request, "message") }, { "when", Now() }
            };
            chat.Add(entry);
            foreach (JToken member in members)
            {
                JObject message = (JObject)entry.DeepClone();
                message["@class"] = ".TeamChatMessage";
                message["teamId"] = (string)platoon["platoonID"];
                Send((string)member, message);
            }
            return null;
        }

        static List<object> Stored(JObject data, string name)
        {
            List<object> list = new List<object>();
            JObject entry = data[name] as JObject;
            if (entry != null)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                foreach (JProperty p in entry.Properties())
                    item[p.Name] = (string)p.Value;
                list.Add(item);
            }
            return list;
        }

        static string TimerEvent(JObject player, string key, IDictionary<string, object> request, Dictionary<string, object> scriptData)
        {
            string timerId = Attribute(request, "timerID");
            if (timerId == null)
                return "INVALID";
            JObject timers = (JObject)player["timers"];
            JObject timer = timers[timerId] as JObject;
            long now = Now();
            if (key == "SET_TIMER_START_POINT" && timer == null)
            {
                timer = new JObject { { "start", now }, { "length", Number(request, "timerLength") } };
                timers[timerId] = timer;
            }
            else if (key == "RESET_TIMER_LENGTH")
            {
                if (timer == null)
                {
                    timer = new JObject { { "start", now } };
                    timers[timerId] = timer;
                }
                // From now, or (a fixed-length timer) its next period: the start moves on by whole lengths while it has run out.
                long length = Number(request, "timerLength");
                timer["length"] = length;
                if (Attribute(request, "shouldResetLastPoint") == "true")
                    timer["start"] = now;
                else if (length > 0 && (long)timer["start"] + length <= now)
                    timer["start"] = (long)timer["start"] + ((now - (long)timer["start"]) / length) * length;
            }
            else if (timer == null)
                return "TIMER_NOT_FOUND";
            scriptData["timerID"] = timerId;
            scriptData["remainingSeconds"] = (long)timer["start"] + (long)timer["length"] - now;
            return null;
        }
    }
}
