/*
 * Counts frame time toward a timeout while active, then raises the callback with its timer type
 * and stops itself. The owner must call Tick every frame. Start and Stop do nothing when already
 * in that state, and both reset the elapsed time.
 */
using UnityEngine;

public class LobbyTimer {
    public event OnLobbyTimer onLobbyTimer;
    public LobbyTimerType type;
    public bool isActive;

    float time;
    public float timeOut = 30f;

    public LobbyTimer(LobbyTimerType type, float timeOut, OnLobbyTimer onLobbyTimer) {
        this.type = type;
        this.timeOut = timeOut;
        this.onLobbyTimer = onLobbyTimer;
    }

    public void Tick() {
        if (!this.isActive) { return; }

        time += UnityEngine.Time.deltaTime;

        if (time >= timeOut) {
            if (onLobbyTimer != null) { onLobbyTimer(type); }
            Stop();
        }
    }

    public float CurrentTime() {
        // Returns seconds remaining. After Stop, time is 0, so this returns the full timeOut.
        return timeOut - time;
    }

    public float NormalizedTime() {
        // Returns the elapsed fraction clamped to 0..1; for example, 7.5 seconds of 30 gives 0.25.
        return Mathf.InverseLerp(0, timeOut, time);
    }

    public bool IsActive() {
        return isActive;
    }

    public void SetTimeOut(int value) {
        timeOut = value;
    }

    public void Start() {
        if (isActive == false) {
            if (Debugger.MultiplayerTimers) {
                UnityEngine.Debug.Log("Start Timer: " + type);
            }

            // Seeds elapsed time with the current frame's delta instead of zero.
            time = UnityEngine.Time.deltaTime;
            isActive = true;
        }
    }

    public void Stop() {
        if (isActive) {
            if (Debugger.MultiplayerTimers) {
                UnityEngine.Debug.Log("Stop Timer: " + type);
            }

            time = 0;
            isActive = false;
        }
    }
}
