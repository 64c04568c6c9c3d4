/*
 * Unlocks platform achievements in two ways: by comparing saved progress counters against fixed
 * thresholds, and by keeping a rolling history of hit times for each player. Each Check method
 * reads its inputs, logs them when Debugger.Achievement is set, and calls
 * Platform.Current.UnlockAchievement only when its condition holds. This class keeps no record of
 * past unlocks, so every call that meets a condition requests the unlock again. SaveHitTime
 * indexes chopTimes directly, so a player's list must already exist before their first hit, either
 * from an earlier ClearHitTimes call or from the player's point total being exactly 1.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AchievementsManager {

    /// <summary>
    /// Maps a player id to that player's recorded hit timestamps in seconds, oldest first;
    /// SaveHitTime keeps each list at 200 entries or fewer.
    /// </summary>
    static Dictionary<int, List<float>> chopTimes = new Dictionary<int, List<float>>();

    /// <summary>
    /// Runs every saved-progress check; CheckBlackCharacterSmith is not among them. Each check
    /// reads its own values and unlocks on its own, so their order has no effect.
    /// </summary>
    public static void CheckSaveAchievements(){ 
        CheckBarbarianSmith();
        CheckOgreSmith();
        CheckSailorSmith();
        CheckLoyalSmith();
        CheckMultiAnvil();
        CheckShowRealBlackSmith();
        CheckPioneerSmith();
        CheckOldSchoolSmith();
        CheckSteamerSmith();
        CheckIcebreakerSmith();
    }

    /// <summary>
    /// Runs only the checks that depend on GetCurrentLevel alone: levels 5, 7, 10 and 13.
    /// </summary>
    public static void CheckLevelAchievements(){
        CheckBarbarianSmith();
        CheckOgreSmith();
        CheckSailorSmith();
        CheckSteamerSmith();
    }

    public static void CheckBarbarianSmith(){
        // The comparison is inclusive: level 5 unlocks, level 4 does not.
        bool isAchieved = SaveManager.GetCurrentLevel() >= 5;

        if (Debugger.Achievement) 
            Debug.Log("Achievement BarbarianSmith: " + isAchieved + ", " + SaveManager.GetCurrentLevel());

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.BarbarianSmith);
    }

    public static void CheckOgreSmith(){
        bool isAchieved = SaveManager.GetCurrentLevel() >= 7;

        if (Debugger.Achievement) 
            Debug.Log("Achievement OgreSmith: " + isAchieved + ", " + SaveManager.GetCurrentLevel());

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.OgreSmith);
    }

    public static void CheckSailorSmith(){
        bool isAchieved = SaveManager.GetCurrentLevel() >= 10;

        if (Debugger.Achievement) 
            Debug.Log("Achievement SailorSmith: " + isAchieved + ", " + SaveManager.GetCurrentLevel());

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.SailorSmith);
    }

    public static void CheckLoyalSmith(){
        int launchTimes = SaveManager.GetIntValue(IntKeys.LaunchTimes, 0);
        bool isAchieved = launchTimes >= 7;

        if (Debugger.Achievement) 
            Debug.Log("Achievement LoyalSmith: " + isAchieved + ", " + launchTimes);

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.LoyalSmith);
    }

    public static void CheckMultiAnvil(){
        // The ulong counter is cast to int before it is compared against 10.
        int totalMultiPlays = (int)SaveManager.GetULongValue(ULongKeys.TotalMultiPlays, 0ul);
        bool isAchieved = totalMultiPlays >= 10;

        if (Debugger.Achievement) 
            Debug.Log("Achievement MultiAnvil: " + isAchieved + ", " + totalMultiPlays);

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.MultiAnvil);
    }

    public static void CheckShowRealBlackSmith(){
        bool isAchieved = false;
        int winSteamIDCount = SaveManager.GetIntValue(IntKeys.WinSteamIDCount, 0);
        ulong totalWins = SaveManager.GetULongValue(ULongKeys.TotalWins, 0ul);        
        // Both counters must reach 5; for example, 7 total wins with a WinSteamIDCount of 4 does
        // not unlock.
        isAchieved = (totalWins >= 5) && winSteamIDCount >= 5;

        if (Debugger.Achievement) 
            Debug.Log("Achievement ShowRealBlackSmith: " + isAchieved + ", " + totalWins + ", " + winSteamIDCount);

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.ShowRealBlackSmith);
    }

     public static void CheckPioneerSmith(){
        bool isAchieved = false;
        int winStrongerSteamIDCount = SaveManager.GetIntValue(IntKeys.WinStrongerSteamIDCount, 0); 
        isAchieved = winStrongerSteamIDCount >= 10;

        if (Debugger.Achievement) 
            Debug.Log("Achievement PioneerSmith: " + isAchieved + ", " + winStrongerSteamIDCount);

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.PioneerSmith);
    }

    public static void CheckOldSchoolSmith(){
        int muchFaster4PlayerMatches = SaveManager.GetIntValue(IntKeys.MuchFaster4PlayerMatches, 0);
        bool isAchieved = muchFaster4PlayerMatches >= 25;

        if (Debugger.Achievement) 
            Debug.Log("Achievement OldSchoolSmith: " + isAchieved + ", " + muchFaster4PlayerMatches);

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.OldSchoolSmith);
    }

    public static void CheckSteamerSmith(){
        bool isAchieved = SaveManager.GetCurrentLevel() >= 13;

        if (Debugger.Achievement) 
            Debug.Log("Achievement SteamerSmith: " + isAchieved + ", " + SaveManager.GetCurrentLevel());

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.SteamerSmith);
    }

    public static void CheckIcebreakerSmith(){
        int win4PlayerMatches = SaveManager.GetIntValue(IntKeys.Win4PlayerMatches, 0);
        bool isAchieved = win4PlayerMatches >= 44;

        if (Debugger.Achievement) 
            Debug.Log("Achievement IcebreakerSmith: " + isAchieved + ", " + win4PlayerMatches);

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.IcebreakerSmith);
    }

    /// <summary>
    /// Reads the current lobby rather than saved data, so the result depends on who is in the lobby
    /// when this is called.
    /// </summary>
    public static void CheckBlackCharacterSmith(){
        bool isAchieved = false;

        foreach(LobbyMember member in LobbyMembersManager.LobbyMembers.Values){                 
            // Members whose playerId is 0 are skipped and cannot trigger the unlock.
            if(member.playerId != 0){              
                if(member.charId == (int)Characters.GhostSmith || member.charId == (int)Characters.PirateSmith){                    
                    isAchieved = true;                    
                    // One matching member is enough, so the loop stops at the first match.
                    break;
                }
            }
        }

        if (Debugger.Achievement) 
            Debug.Log("Achievement BlackCharacterSmith: " + isAchieved);

        if (isAchieved)
            Platform.Current.UnlockAchievement(AchievementID.BlackCharacterSmith);
    }

    /// <summary>
    /// Ensures that a list exists for the player and leaves it empty; an existing list is cleared
    /// in place rather than replaced.
    /// </summary>
    public static void ClearHitTimes(int playerId){                     
        if(!chopTimes.ContainsKey(playerId)){
            chopTimes.Add(playerId, new List<float>());
        }  
        
        chopTimes[playerId].Clear();
    }

    public static void SaveHitTime(int playerId){
        // A point total of exactly 1 starts a fresh history, which also creates the player's list
        // if it is missing before the indexing below.
        if(GameManager.Instance.GetPlayerPoints(playerId) == 1){
            ClearHitTimes(playerId);
        }

        // Dropping the oldest entry before appending keeps at most 200 entries, so index 0 is
        // always the oldest of the most recent 200 hits.
        if(chopTimes[playerId].Count == 200) {
            chopTimes[playerId].RemoveAt(0);
        }
        // The timestamp is Time.time minus S.minusTimePause scaled by 0.001; for example, a
        // Time.time of 100 with minusTimePause at 5000 stores 95.
        chopTimes[playerId].Add(Time.time - (float)(S.minusTimePause * 0.001f));

        // Index Count-10 is the tenth-newest entry, so this tests whether 10 hits fall within 2
        // seconds; hits from 50.0 to 51.8 span 1.8 and unlock.
        if(chopTimes[playerId].Count >= 10 && 
        chopTimes[playerId][chopTimes[playerId].Count - 1] - chopTimes[playerId][chopTimes[playerId].Count - 10] <= 2f){
            if (Debugger.Achievement) 
                Debug.Log("Achievement DoubleHIT: true");            
            Platform.Current.UnlockAchievement(AchievementID.DoubleHIT);
        }

        // The same window test applied to 99 hits: the newest hit minus the 99th-newest must be 17
        // seconds or less.
        if(chopTimes[playerId].Count >= 99 && 
        chopTimes[playerId][chopTimes[playerId].Count - 1] - chopTimes[playerId][chopTimes[playerId].Count - 99] <= 17f){
            if (Debugger.Achievement) 
                Debug.Log("Achievement TripleHit: true"); 
            Platform.Current.UnlockAchievement(AchievementID.TripleHit);
        }

        // Only in single-player mode, and only once the history is full at 200 entries, this
        // requires the oldest and newest hits to be at least 60 seconds apart, which is a minimum
        // span rather than a maximum.
        if(S.GameMode == GameMode.Single){
            if(chopTimes[playerId].Count == 200 &&
            chopTimes[playerId][chopTimes[playerId].Count - 1] - chopTimes[playerId][0] >= 60f){
                if (Debugger.Achievement) 
                    Debug.Log("Achievement RelaxedSmith: true");
                Platform.Current.UnlockAchievement(AchievementID.RelaxedSmith);
            }
        }
    }   
}
