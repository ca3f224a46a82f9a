/*
 * Sends analytics to the AppsFlyer SDK. Init configures the SDK and sets the customer user ID from
 * UserFacebookID when the save has one. Track turns every parameter value into text before sending
 * it as a rich event.
 */
using System.Collections.Generic;
using System.Linq;

public class AppsflyerProviderAnalytic : IAnalyticBehavior
{
    public void Init(SaveGame save)
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
        AppsFlyer.setIsDebug(false);
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

        if (!string.IsNullOrEmpty(save.UserFacebookID))
        {
            AppsFlyer.setCustomerUserID(save.UserFacebookID);
        }
    }

    public void Track(string analyticEvent, Dictionary<string, object> parameters = null)
    {
        // Starts empty so the SDK still receives a dictionary when no parameters were given.
        var data = new Dictionary<string, string>();

        if (parameters != null)
        {
            data = parameters.ToDictionary(parameter => parameter.Key, parameter => parameter.Value.ToString());
        }

        AppsFlyer.trackRichEvent(analyticEvent, data);
    }
}
