using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Analytics;

public class UnityProviderAnalytic : IAnalyticBehavior
{
    public void Init(SaveGame save)
    {
        if (!string.IsNullOrEmpty(save.UserGender))
        {
            Analytics.SetUserGender((Gender)Enum.Parse(typeof(Gender), save.UserGender, true));
        }

        if (!string.IsNullOrEmpty(save.UserFacebookID))
        {
            Analytics.SetUserId(save.UserFacebookID);
        }

        if (!string.IsNullOrEmpty(save.UserBirthday))
        {
            Analytics.SetUserBirthYear(DateTime.ParseExact(save.UserBirthday, "MM/dd/yyyy", new CultureInfo("en-US")).Year);
        }
    }

    public void Track(string analyticEvent, Dictionary<string, object> parameters = null)
    {
        Analytics.CustomEvent(analyticEvent, parameters);
    }
}
