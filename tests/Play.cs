// Starts the game as the host does, with PlayerPrefs in memory and the clock turned off.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// A new player who has given consent, in the main scene; prefs are set before the start.
    /// </summary>
    public static Host Start(params (string Key, object Value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("result_gdpr", 1);
        foreach (var (key, value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else PlayerPrefs.SetString(key, value.ToString());
        var host = new Host(null);
        host.Start();
        return host;
    }
}
