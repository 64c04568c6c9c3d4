/// <summary>
/// One of the game store's achievements. Achievement_t pairs an AchievementID with
/// its store key, name, description and an achieved flag that starts false.
/// </summary>
public class Achievement_t
{
	public AchievementID m_eId;
	
	public string m_strAchievementID;
	
	public string m_strName;
	
	public string m_strDescription;
	
	public bool m_bAchieved;
	
	public Achievement_t(AchievementID id, string achievementID, string name, string desc)
	{
		m_eId = id;
		m_strAchievementID = achievementID;
		m_strName = name;
		m_strDescription = desc;
		m_bAchieved = false;
	}
}
