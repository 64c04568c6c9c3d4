/// <summary>
/// One of the game store's statistics. Statistic_t caches one
/// value, whose field depends on its type. SetStat writes user stats to Steamworks, and GetStat
/// reads user or global stats into the matching field, setting it to zero when the read fails.
/// Only the field that matches statType is used: intValue for Int, floatValue for Float, longValue
/// for GlobalInt and doubleValue for GlobalFloat.
/// </summary>
public class Statistic_t
{

	public enum StatType
	{
		Int,
		Float,
		GlobalInt,
		GlobalFloat
	}
	public StatisticID id;
	public StatType statType;
	public string statName;

	public float floatValue;
	public double doubleValue;
	public int intValue;
	public long longValue;

	/// <summary>
	/// The enum member's name becomes the Steam stat key.
	/// </summary>
	public Statistic_t(StatType statType, StatisticID statID)
	: this(statType, statID, statID.ToString())
	{
		
	}

	public Statistic_t(StatType statType, StatisticID statID, string name)
	{
		this.id = statID;
		statName = name;
		this.statType = statType;
		floatValue = 0.0f;
		doubleValue = 0.0;
		intValue = 0;
		longValue = 0;
	}

	/// <summary>
	/// The cached value changes even when the Steamworks call returns false. Steamworks keeps a set
	/// value only locally until stats are stored.
	/// </summary>
	public bool SetStat(int value)
	{
		switch (statType)
		{
		case StatType.Int:
			intValue = value;
			return Steamworks.SteamUserStats.SetStat(statName, intValue);
		case StatType.Float:
			floatValue = value;
			return Steamworks.SteamUserStats.SetStat(statName, floatValue);
		default:
			// Global stats are only read here. Setting one logs a warning and returns false
			// without calling Steamworks.
			UnityEngine.Debug.LogWarning("Trying to set global statistic " + id);
			return false;
		}
	}

	public bool SetStat(float value)
	{
		switch (statType)
		{
			case StatType.Int:
				// Mathf.RoundToInt rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
				intValue = UnityEngine.Mathf.RoundToInt(value);
				return Steamworks.SteamUserStats.SetStat(statName, intValue);
			case StatType.Float:
				floatValue = value;
				return Steamworks.SteamUserStats.SetStat(statName, floatValue);
			default:
				UnityEngine.Debug.LogWarning("Trying to set global statistic " + id);
				return false;
		}
	}


	public bool GetStat()
	{
		bool bSuccess = false;
		switch (statType)
		{
		case StatType.Int:
			// A failed read sets the cache to 0 so that no stale value stays. Logging happens only
			// when Debugger.Platform is set.
			bSuccess = Steamworks.SteamUserStats.GetStat(statName, out intValue);
			if (!bSuccess)
			{
				intValue = 0;
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Stat receive failed: {0}", id));
				}
			}
			else
			{
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Stat received: {0}, value {1}", id, intValue));
				}
			}
			return bSuccess;
		case StatType.Float:
			bSuccess = Steamworks.SteamUserStats.GetStat(statName, out floatValue);
			if (!bSuccess)
			{
				floatValue = 0f;
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Stat receive failed: {0}", id));
				}
			}
			else
			{
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Stat received: {0}, value {1}", id, floatValue));
				}
			}
			return bSuccess;
		case StatType.GlobalInt:
			// Steamworks only returns global stats after they have been requested; until then this
			// read fails and longValue becomes 0.
			bSuccess = Steamworks.SteamUserStats.GetGlobalStat(statName, out longValue);
			if (!bSuccess)
			{
				longValue = 0L;
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Global stat receive failed: {0}", id));
				}
			}
			else
			{
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Global stat received: {0}, value {1}", id, longValue));
				}
			}
			return bSuccess;
		case StatType.GlobalFloat:
			bSuccess = Steamworks.SteamUserStats.GetGlobalStat(statName, out doubleValue);
			if (!bSuccess)
			{
				doubleValue = 0.0;
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Global stat receive failed: {0}", id));
				}
			}
			else
			{
				if (Debugger.Platform)
				{
					UnityEngine.Debug.Log(string.Format("Global stat received: {0}, value {1}", id, doubleValue));
				}
			}
			return bSuccess;
		// Any other type reads nothing and returns false.
		default:
			return bSuccess;
		}
	}
}
