/*
 * Asset that holds an ordered list of SurfMission assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionGroup : ScriptableObject
{
  public List<SurfMission> _missions;
}
