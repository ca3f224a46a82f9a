/*
 * Asset describing one mission: its kind, description and target amount, an optional day-time
 * window, an optional surfer restriction, the maneuver, obstacle, enemy surfer and prop it refers
 * to, and a passed flag.
 */
using System;
using UnityEngine;

public class SurfMission : ScriptableObject
{
  public bool _havePassThisMission;
  public SurfMission.MissionType _type;
  public string _description;
  public int _amountToComplete;
  public bool _hasDayTimeLimit;
  public float _limitStart;
  public float _limitEnd;
  public bool _hasSurferLimit;
  public SurfMission.ManeuversType _maneuverType;
  public SurfMission.SurferType _surferType;
  public int _surferIndex;
  public SurfMission.ObstacleType _obstacleName;
  public SurfMission.SurferType _enemySurfName;
  public SurfMission.PropType _propName;

  /// <summary>
  /// Unity serializes these enums by their integer value, so inserting or reordering members
  /// changes what existing mission assets mean.
  /// </summary>
  [Serializable]
  public enum MissionType
  {
    SessionDistance,
    LifetimeDistance,
    SessionCoins,
    LifetimeCoins,
    PowerupCount,
    SharkAvoidCount,
    PropSpottingCount,
    InvincibleCollisionsCount,
    SpecialMoveCount,
    MagnetUsesCount,
    MusicGemCount,
    SessionDays,
    BreakHighScore,
  }

  [Serializable]
  public enum ManeuversType
  {
    Maneuver360,
    Pipe,
    Cutback,
    Backflip,
    Superman,
    Aerial,
    Any,
  }

  [Serializable]
  public enum ObstacleType
  {
    DownLadySurfer,
    LittleGirlBuoy,
    DonutFatGuy,
    BlondieGuySurfer,
    BrownGuySurfer,
    BellyGuySurfer,
    UpLadySurfer,
    FilmMaker,
    LadyBuoy,
    JetSky,
    KayakGuy,
    PaddlerLady,
    Pelican,
    Photographer,
    Seagull,
    Shark,
    SharkBoy,
    StandupGirl,
    DownPaddlingSurfer,
    WaitingSurfer,
    Swimmer,
    AnySurfer,
  }

  [Serializable]
  public enum SurferType
  {
    /// <summary>
    /// None is 0, the default value of an unset surfer field.
    /// </summary>
    None,
    ClarkMagic,
    TomSilva,
    JoshuaJames,
    KoaKoa,
    BBWillians,
  }

  /// <summary>
  /// PropType is separate from SurferType, so a shared name has a different value: ClarkMagic is 7
  /// here and 1 in SurferType.
  /// </summary>
  [Serializable]
  public enum PropType
  {
    Moon,
    LittleGirlBuoy,
    Shark,
    Dolphins,
    JetSky,
    Photographer,
    Whale,
    ClarkMagic,
    Kayak,
    JoshuaJames,
    Seagull,
    BBWilliams,
    TomSilva,
    KoaKoa,
    SharkBoy,
  }
}
