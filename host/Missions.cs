/*
 * Turns the compact mission table into MissionGroup objects. Groups walks the level strings and
 * splits each one on '|' into entries. Mission then splits an entry on spaces and builds one
 * SurfMission from the words. An unknown enum name or a malformed number throws, so every entry
 * must match the enum names and number formats.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// GameManager's mission groups, one a level: name, type, amount, then the maneuver, obstacle or
// prop the type counts, and an optional day-time window (DayNightManager.TimePosition).
public static class Missions
{
    private static readonly string[] Levels =
    {
        "Surf200 SessionDistance 200|Coins20 SessionCoins 20|Gems3 PowerupCount 3 Any",
        "Surf400 SessionDistance 400|LifetimeCoins100 LifetimeCoins 100|Do360 SpecialMoveCount 1 Maneuver360",
        "LifetimeSurf2000 LifetimeDistance 2000|Hit1Swimmer InvincibleCollisionsCount 1 Swimmer|SharkAvoid1 SharkAvoidCount 1",
        "SpotMoon PropSpottingCount 1 Moon|Magnet2 MagnetUsesCount 2|HighScore BreakHighScore 1",
        "Days2 SessionDays 2|Pipe1 SpecialMoveCount 1 Pipe|Coins40 SessionCoins 40",
        "NightCoins20 SessionCoins 20 Any 0.5-0.75|Surf600 SessionDistance 600|Backflip1 SpecialMoveCount 1 Backflip",
        "Surf800 SessionDistance 800|Superman1 SpecialMoveCount 1 Superman|HitAnySurfer2 InvincibleCollisionsCount 2 AnySurfer",
        "Cutback2 SpecialMoveCount 2 Cutback|SpotDolphins PropSpottingCount 1 Dolphins|Coins100 SessionCoins 100",
        "Surf1000 SessionDistance 1000|SharkAvoid3 SharkAvoidCount 3|Gems10 PowerupCount 10 Any",
        "LifetimeSurf10000 LifetimeDistance 10000|Aerial3 SpecialMoveCount 3 Aerial|LifetimeCoins1000 LifetimeCoins 1000",
        "Surf1500 SessionDistance 1500|Magnet5 MagnetUsesCount 5|HitPelican1 InvincibleCollisionsCount 1 Pelican",
        "Surf2000 SessionDistance 2000|Coins200 SessionCoins 200|HighScore BreakHighScore 1",
    };

    public static List<MissionGroup> Groups()
    {
        var groups = new List<MissionGroup>();
        // The bound is inclusive, so the 12 strings give 13 groups. Levels 0 and 1 both read
        // Levels[0] through Math.Max, so they hold the same missions as separate objects.
        for (int level = 0; level <= Levels.Length; level++)
        {
            var group = new MissionGroup();
            group._missions = new List<SurfMission>();
            foreach (var entry in Levels[Math.Max(level - 1, 0)].Split('|'))
            {
                group._missions.Add(Mission(entry.Split(' ')));
            }
            groups.Add(group);
        }
        return groups;
    }

    private static SurfMission Mission(string[] words)
    {
        var mission = new SurfMission();
        mission.name = words[0];
        // Enum.Parse is case-sensitive and throws on a name the enum lacks.
        mission._type = Enum.Parse<SurfMission.MissionType>(words[1]);
        mission._amountToComplete = int.Parse(words[2]);
        // The description is just the name, such as "Surf200".
        mission._description = words[0];
        // The fourth word only matters for the four types in the switch. For other types it is
        // dropped: in "NightCoins20 SessionCoins 20 Any 0.5-0.75", "Any" is ignored.
        if (words.Length > 3)
        {
            switch (mission._type)
            {
                case SurfMission.MissionType.PowerupCount:
                // PowerupCount shares the maneuver field, so the "Any" in Gems3 is parsed as a
                // ManeuversType.
                case SurfMission.MissionType.SpecialMoveCount:
                    mission._maneuverType = Enum.Parse<SurfMission.ManeuversType>(words[3]);
                    break;
                case SurfMission.MissionType.InvincibleCollisionsCount:
                    mission._obstacleName = Enum.Parse<SurfMission.ObstacleType>(words[3]);
                    break;
                case SurfMission.MissionType.PropSpottingCount:
                    mission._propName = Enum.Parse<SurfMission.PropType>(words[3]);
                    break;
            }
        }
        if (words.Length > 4)
        {
            // "0.5-0.75" gives a start of 0.5 and an end of 0.75. A fifth word without '-' would
            // make window[1] throw.
            var window = words[4].Split('-');
            mission._hasDayTimeLimit = true;
            // The invariant culture keeps '.' as the decimal separator under any device locale.
            mission._limitStart = float.Parse(window[0], CultureInfo.InvariantCulture);
            mission._limitEnd = float.Parse(window[1], CultureInfo.InvariantCulture);
        }
        return mission;
    }
}
