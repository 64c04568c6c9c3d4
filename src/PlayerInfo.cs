/*
 * Holds one player's points, wins and death flag; Reset clears points and isDead but keeps wins.
 */
using UnityEngine;

public class PlayerInfo {

    public int points;
    public int wins;
    public bool isDead;

    public PlayerInfo(){
    }

    public void Reset(){
        points = 0;
        isDead = false;
    }
}
