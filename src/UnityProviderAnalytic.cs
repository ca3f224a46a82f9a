/*
 * Sends analytics to Unity Analytics, setting gender, user ID and birth year from whichever save
 * fields are filled in.
 */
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
            // The match is case-insensitive; a value that matches no Gender name makes Enum.Parse
            // throw.
            UnityEngine.Analytics.Analytics.SetUserGender((Gender)Enum.Parse(typeof(Gender), save.UserGender, true));
        }

        if (!string.IsNullOrEmpty(save.UserFacebookID))
        {
            UnityEngine.Analytics.Analytics.SetUserId(save.UserFacebookID);
        }

        if (!string.IsNullOrEmpty(save.UserBirthday))
        {
            // Only text in month/day/four-digit-year form parses; any other form makes ParseExact
            // throw, and only the year is sent.
            UnityEngine.Analytics.Analytics.SetUserBirthYear(DateTime.ParseExact(save.UserBirthday, "MM/dd/yyyy", new CultureInfo("en-US")).Year);
        }
    }

    public void Track(string analyticEvent, Dictionary<string, object> parameters = null)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(analyticEvent, parameters);
    }
}
