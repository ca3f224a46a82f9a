/*
 * Lazily created singleton that sends analytics to several providers. Init builds one
 * implementation per name in Providers through AnalyticFactory, initialises each with the save
 * data and stores it. Track then forwards every event to each stored implementation in list order.
 * Init must run before Track, because Track on an empty list sends nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticManager : MonoBehaviour
{
    #region StaticManager implementation

    private static AnalyticManager _instance;

    public static AnalyticManager Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            var go = new GameObject("AnalyticManager");
            _instance = go.AddComponent<AnalyticManager>();
            return _instance;
        }
    }

    #endregion


    private static readonly List<string> Providers = new List<string>() { "UNITY", "APPSFLYER" };
    /// <summary>
    /// Static, so it is shared by any AnalyticManager instance, and each Init call appends another
    /// full set of providers.
    /// </summary>
    private static readonly List<IAnalyticBehavior> Analytics = new List<IAnalyticBehavior>();

    public void Init(SaveGame save)
    {
        foreach (var provider in Providers)
        {
            var analytic = AnalyticFactory.GetAnalytic(provider);
            analytic.Init(save);
            Analytics.Add(analytic);
        }
    }

    public void Track(string analyticEvent, Dictionary<string, object> parameters = null)
    {
        foreach (var analytic in Analytics)
        {
            analytic.Track(analyticEvent, parameters);
        }
    }
}
