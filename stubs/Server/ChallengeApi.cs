// Stand-in for the game's challenge server: tokens, players and challenges kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public sealed partial class GameServer
{
    // A challenge is open for this long; the client's card counts down whole days, then h:m:s.
    private static readonly TimeSpan ChallengeDuration = TimeSpan.FromDays(3);

    private sealed class Player
    {
        public int Id;
        public string Uuid, FacebookId, UniqueId, Name;
    }

    private sealed class Match
    {
        public int Id;
        public Player Creator, Rival;
        public int? CreatorScore, RivalScore;
        public List<int> TileMap;
        public DateTime EndDate;
        public DateTime? SeenAt, PokedAt;
        public HashSet<int> HiddenFor = new HashSet<int>();

        public bool IsOver => CreatorScore != null && RivalScore != null;

        public bool Has(Player p) => Creator == p || Rival == p;

        public int? ScoreOf(Player p) => p == Creator ? CreatorScore : RivalScore;
    }

    private readonly List<Player> _players = new List<Player>();
    private readonly List<Match> _matches = new List<Match>();
    private readonly HashSet<string> _temporaryTokens = new HashSet<string>();
    private readonly Dictionary<string, Player> _sessions = new Dictionary<string, Player>();
    private readonly Random _random = new Random();

    private Dictionary<string, object> Api(string route, string token, Dictionary<string, List<string>> form, out int status)
    {
        status = 200;
        string One(string key) => form.TryGetValue(key, out var v) ? v[0] : null;
        List<string> All(string key) => form.TryGetValue(key, out var v) ? v : new List<string>();
        Match Find(Player me) => _matches.FirstOrDefault(m => m.Id.ToString() == One("ChallengeID") && m.Has(me));

        if (route == "POST /api/TemporarySession/Generate")
        {
            if (string.IsNullOrEmpty(One("Key")) || string.IsNullOrEmpty(One("Secret")))
            {
                return Answer("INVALID_KEY");
            }
            string temporary = Guid.NewGuid().ToString("N");
            _temporaryTokens.Add(temporary);
            return Answer("SUCCESS", "Token", temporary);
        }
        if (route == "POST /api/Session/Generate")
        {
            Player known = _players.FirstOrDefault(p => p.Uuid == One("UUID"));
            if (known == null)
            {
                return Answer("PLAYER_NOT_FOUND");
            }
            string session = Guid.NewGuid().ToString("N");
            _sessions[session] = known;
            return Answer("SUCCESS", "Token", session);
        }
        if (route == "POST /api/Player/Add")
        {
            if (token == null || !_temporaryTokens.Contains(token))
            {
                status = 401;
                return Answer("INVALID_TOKEN");
            }
            // The Facebook id names the player; the device id only when there is none (devices can be shared).
            string facebookId = One("FacebookID") ?? "";
            string uniqueId = One("UniqueID") ?? "";
            Player player = _players.FirstOrDefault(p => facebookId != "" ? p.FacebookId == facebookId : uniqueId != "" && p.UniqueId == uniqueId);
            if (player == null)
            {
                player = new Player { Id = _players.Count + 1, Uuid = Guid.NewGuid().ToString(), FacebookId = facebookId };
                _players.Add(player);
            }
            player.Name = One("Alias") ?? "";
            player.UniqueId = uniqueId;
            return Answer("SUCCESS", "UUID", player.Uuid);
        }

        if (token == null || !_sessions.TryGetValue(token, out Player me))
        {
            status = 401;
            return Answer("INVALID_TOKEN");
        }
        switch (route)
        {
            case "POST /api/Challenge/SummarizedResult":
                var results = new List<Dictionary<string, object>> { Tally(me, null, "", me.Name) };
                foreach (string id in All("Players[]").Distinct())
                {
                    Player friend = _players.FirstOrDefault(p => p.FacebookId == id && p != me);
                    if (friend != null)
                    {
                        results.Add(Tally(me, friend, friend.FacebookId, friend.Name));
                    }
                }
                return Answer("SUCCESS", "Players", results);

            case "GET /api/Challenge/ChallengeHistory":
                // The challenged player sees a challenge only once the creator's round has arrived;
                // an unfinished challenge drops out at its end date.
                var history = _matches
                    .Where(m => m.Has(me) && !m.HiddenFor.Contains(me.Id) && (m.Creator == me || m.CreatorScore != null))
                    .Where(m => m.IsOver || m.EndDate > DateTime.UtcNow)
                    .Select(m => Item(m, me)).ToList();
                return Answer("SUCCESS", "Challenge", history);

            case "GET /api/Challenge/RandomPlayer":
                var others = _players.Where(p => p != me && p.FacebookId != "").ToList();
                if (others.Count == 0)
                {
                    return Answer("NO_PLAYER_AVAILABLE");
                }
                Player pick = others[_random.Next(others.Count)];
                return Answer("SUCCESS", "Player", new Dictionary<string, object> { ["Name"] = pick.Name, ["FacebookID"] = pick.FacebookId });

            case "POST /api/Challenge/Add":
                Player rival = _players.FirstOrDefault(p => p.FacebookId == One("ChallengedFacebookID") && p != me);
                if (rival == null)
                {
                    return Answer("PLAYER_NOT_FOUND");
                }
                var created = new Match { Id = _matches.Count + 1, Creator = me, Rival = rival, EndDate = DateTime.UtcNow + ChallengeDuration };
                _matches.Add(created);
                return Answer("SUCCESS", "ID", created.Id);

            case "POST /api/Round/Add":
                // Idempotent: the first round a player sends for a challenge is kept.
                Match played = Find(me);
                if (played == null || !int.TryParse(One("Score"), out int score))
                {
                    return Answer("CHALLENGE_NOT_FOUND");
                }
                if (me == played.Creator && played.CreatorScore == null)
                {
                    played.CreatorScore = score;
                    played.TileMap = All("TileMap[]").Select(int.Parse).ToList();
                }
                else if (me == played.Rival && played.RivalScore == null)
                {
                    played.RivalScore = score;
                }
                return Answer("SUCCESS");

            case "POST /api/Challenge/Cancel":
                Match cancelled = Find(me);
                cancelled?.HiddenFor.Add(me.Id);
                return Answer(cancelled != null ? "SUCCESS" : "CHALLENGE_NOT_FOUND");

            case "POST /api/Challenge/Poke":
                Match poked = Find(me);
                if (poked != null && poked.PokedAt == null)
                {
                    poked.PokedAt = DateTime.UtcNow;
                }
                return Answer(poked != null ? "SUCCESS" : "CHALLENGE_NOT_FOUND");

            case "POST /api/Challenge/SeenAt":
                foreach (Match seen in _matches.Where(m => m.Rival == me && m.SeenAt == null && All("Challenges[]").Contains(m.Id.ToString())))
                {
                    seen.SeenAt = DateTime.UtcNow;
                }
                return Answer("SUCCESS");
        }
        status = 404;
        return Answer("NOT_FOUND");
    }

    // Wins, draws and losses of 'me' over finished challenges, against 'other' or everyone (other null).
    private Dictionary<string, object> Tally(Player me, Player other, string facebookId, string name)
    {
        int win = 0, draw = 0, loss = 0;
        foreach (Match m in _matches.Where(m => m.IsOver && m.Has(me) && (other == null || m.Has(other))))
        {
            int mine = m.ScoreOf(me).Value;
            int theirs = (m.Creator == me ? m.RivalScore : m.CreatorScore).Value;
            if (mine > theirs)
            {
                win++;
            }
            else if (mine == theirs)
            {
                draw++;
            }
            else
            {
                loss++;
            }
        }
        return new Dictionary<string, object> { ["FacebookID"] = facebookId, ["Name"] = name, ["Win"] = win, ["Draw"] = draw, ["Loss"] = loss };
    }

    // Player* is always the caller, PlayerRival* the other side.
    private static Dictionary<string, object> Item(Match m, Player me)
    {
        Player rival = m.Creator == me ? m.Rival : m.Creator;
        return new Dictionary<string, object>
        {
            ["ChallengeID"] = m.Id,
            ["PlayerID"] = me.Id,
            ["PlayerName"] = me.Name,
            ["FacebookPlayerID"] = me.FacebookId,
            ["ScorePlayer"] = m.ScoreOf(me) ?? 0,
            ["PlayerRivalID"] = rival.Id,
            ["PlayerRivalName"] = rival.Name,
            ["FacebookPlayerRivalID"] = rival.FacebookId,
            ["ScorePlayerRival"] = m.ScoreOf(rival) ?? 0,
            ["EndDate"] = Date(m.EndDate),
            ["SeenAt"] = m.SeenAt == null ? null : Date(m.SeenAt.Value),
            ["PokedAt"] = m.PokedAt == null ? null : Date(m.PokedAt.Value),
            ["ItsOver"] = m.IsOver,
            ["TileMap"] = m.TileMap
        };
    }

    // UTC wall time without an offset, month first as the client reads it (8/27/2017 4:34:23 PM); it subtracts DateTime.UtcNow.
    private static string Date(DateTime utc) => utc.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);

    private static Dictionary<string, object> Answer(string message, string key = null, object value = null)
    {
        var answer = new Dictionary<string, object> { ["ResponseMessage"] = message };
        if (key != null)
        {
            answer[key] = value;
        }
        return answer;
    }
}
