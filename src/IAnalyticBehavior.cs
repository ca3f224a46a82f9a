/*
 * Contract for an analytics backend that is initialized from a SaveGame and then sent named events
 * with optional parameters.
 */
using System.Collections.Generic;

public interface IAnalyticBehavior
{
    void Init(SaveGame save);
    void Track(string analyticEvent, Dictionary<string, object> parameters = null);
}
