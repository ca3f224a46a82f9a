/*
 * Describes one wave segment: its spawn points for obstacles, coins and bonuses, exposed
 * read-only, plus the obstacles and bonuses spawned on it and a link to the segment before it. On
 * Start, a segment that has a previous segment copies that segment's day-night state and blend
 * progress into its own day-night controllers, so the cycle continues across segments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WavePartController : MonoBehaviour
{
  public List<GameObject> _obstacleSpawnPoints;
  public List<GameObject> _randomObstacleSpawnPoints;
  /// <summary>
  /// Each wrapper holds its own list of spawn points; the wrapper is needed because Unity does not
  /// serialize a list of lists directly.
  /// </summary>
  public List<WavePartController.ListWrapper> _spawnColumnsList;
  public List<GameObject> _spawnBonusFixedList;
  public List<GameObject> _coinSpawnList;
  public List<GameObject> _randomCoinSpawnList;
  public GameObject _bottonSpawnPoint;
  public GameObject _crowdTutorialCollider;
  /// <summary>
  /// Unlike the spawn point lists, these two have setters and are never filled by this class.
  /// </summary>
  private List<GameObject> _obstaclesList;
  private List<GameObject> _bonusesList;
  /// <summary>
  /// Must be set before Start runs; a part whose previous part is null keeps its own day-night
  /// state.
  /// </summary>
  private WavePartController _previousPart;
  private DayNightCycleController _dayNightCycleController;
  private DayNightCycleHueController _gradientDNCController;
  private DayNightCycleController _previousDayNightCycleController;
  private DayNightCycleHueController _previousGradientDNCController;
  public GameObject _dummySurfer;

  public List<GameObject> ObstacleSpawnPoints
  {
    get
    {
      return this._obstacleSpawnPoints;
    }
  }

  public List<GameObject> RandomObstacleSpawnPoints
  {
    get
    {
      return this._randomObstacleSpawnPoints;
    }
  }

  public List<WavePartController.ListWrapper> SpawnColumnsList
  {
    get
    {
      return this._spawnColumnsList;
    }
  }

  public List<GameObject> SpawnBonusFixedList
  {
    get
    {
      return this._spawnBonusFixedList;
    }
  }

  public List<GameObject> CoinSpawnList
  {
    get
    {
      return this._coinSpawnList;
    }
  }

  public List<GameObject> RandomCoinSpawnList
  {
    get
    {
      return this._randomCoinSpawnList;
    }
  }

  public List<GameObject> ObstaclesList
  {
    get
    {
      return this._obstaclesList;
    }
    set
    {
      this._obstaclesList = value;
    }
  }

  public List<GameObject> BonusesList
  {
    get
    {
      return this._bonusesList;
    }
    set
    {
      this._bonusesList = value;
    }
  }

  public WavePartController PreviousPart
  {
    get
    {
      return this._previousPart;
    }
    set
    {
      this._previousPart = value;
    }
  }

  public GameObject BottonSpawnPoint
  {
    get
    {
      return this._bottonSpawnPoint;
    }
  }

  private void Start()
  {
    if (this._previousPart == null)
      return;
    // Takes the first controller of each kind found in this part's children and in the previous
    // part's children, so both parts need one of each.
    this._dayNightCycleController = this.gameObject.GetComponentInChildren<DayNightCycleController>();
    this._gradientDNCController = this.gameObject.GetComponentInChildren<DayNightCycleHueController>();
    this._previousDayNightCycleController = this._previousPart.gameObject.GetComponentInChildren<DayNightCycleController>();
    this._previousGradientDNCController = this._previousPart.gameObject.GetComponentInChildren<DayNightCycleHueController>();
    // State and blend progress are copied together, so this part resumes the previous part's cycle
    // at the same point.
    this._dayNightCycleController.CurrentState = this._previousDayNightCycleController.CurrentState;
    this._dayNightCycleController.BlendInterpolator = this._previousDayNightCycleController.BlendInterpolator;
    this._gradientDNCController.CurrentState = this._previousGradientDNCController.CurrentState;
    // Only the four fading states apply gradient settings; any other state leaves the gradient as
    // it was.
    switch (this._gradientDNCController.CurrentState)
    {
      case DayNightManager.DayState.FadingToDawn:
        this._gradientDNCController.SetDawnSettings();
        break;
      case DayNightManager.DayState.FadingToEventide:
        this._gradientDNCController.SetEventideSettings();
        break;
      case DayNightManager.DayState.FadingToNight:
        this._gradientDNCController.SetNightSettings();
        break;
      case DayNightManager.DayState.FadingToDay:
        this._gradientDNCController.SetDaySettings();
        break;
    }
    // Copied after the settings call, so this value overrides anything that call set.
    this._gradientDNCController.BlendInterpolator = this._previousGradientDNCController.BlendInterpolator;
  }

  [Serializable]
  public class ListWrapper
  {
    public List<GameObject> _spawnPointList;

    public List<GameObject> SpawnPointList
    {
      get
      {
        return this._spawnPointList;
      }
    }
  }
}
