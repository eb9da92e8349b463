// Stand-in for the GameSparks service itself: an in-process backend that keeps players (device login, display name, currencies,
// saved cards/decks/hero, cloud timers) in GameSparks.json in the working folder and answers the requests and event keys the game sends.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    public static class LocalBackend
    {
        const string FileName = "GameSparks.json";
        static readonly string[] Currencies = { "coin", "etherBlock", "medals", "playerCumulativeScore" };

        static JObject state;
        static string currentPlayerId;
        static long startClock;
        static long lastClock;
        static readonly List<Action> pending = new List<Action>();
        static Runner runner;
        static int requestCount;

        /// <summary>Forgets the loaded state, the logged-in player and undelivered answers (the file stays, like PlayerPrefs).</summary>
        public static void Reset()
        {
            state = null;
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
                    if (state["players"] == null)
                        state["players"] = new JObject();
                    if (state["devices"] == null)
                        state["devices"] = new JObject();
                    startClock = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    lastClock = 0;
                }
                return state;
            }
        }

        static void Save()
        {
            File.WriteAllText(FileName, State.ToString());
        }

        /// <summary>Server time in seconds: the wall clock when the state was loaded, advanced by the engine's clock.</summary>
        static long Now()
        {
            if (state == null)
                state = State;
            long now = startClock + (long)Time.realtimeSinceStartup;
            if (now < lastClock)
                now = lastClock;
            lastClock = now;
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
                Action[] answers = pending.ToArray();
                pending.Clear();
                foreach (Action answer in answers)
                    answer();
            }
        }

        internal static IDictionary<string, object> Handle(IDictionary<string, object> request)
        {
            string type = request["@class"] as string;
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
                default:
                    return "INVALID";
            }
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
                timer["length"] = Number(request, "timerLength");
                if (Attribute(request, "shouldResetLastPoint") == "true")
                    timer["start"] = now;
            }
            else if (timer == null)
                return "TIMER_NOT_FOUND";
            scriptData["timerID"] = timerId;
            scriptData["remainingSeconds"] = (long)timer["start"] + (long)timer["length"] - now;
            return null;
        }
    }
}
