/*
 * Static helpers for reaching the master server. CanFindServer pings it and FinishedPing releases
 * that ping. AttemptConnectToServer and WaitForConnection open a Unity Network connection to the
 * configured address and port. Every wait here is a loop inside the calling frame rather than a
 * coroutine, so the caller stays blocked until the loop ends.
 */
using UnityEngine;

public class NetworkInfo
{
    // Client semi-properties
    // The setting EOS_MASTER_SERVER names the master server; the written address is the fallback.
    static string mSAddr = System.Environment.GetEnvironmentVariable("EOS_MASTER_SERVER") ?? "203.0.113.10";
    static int mSPort = 25001;
    static float mSPingWaitTime = 5f;
    static float mSConnectWaitTime = 30f;
    static float mSVerifyWaitTime = 30f;
    /// <summary>
    /// CanFindServer creates this ping and FinishedPing destroys it, so FinishedPing needs a prior
    /// CanFindServer call.
    /// </summary>
    static Ping FindServerPing;

    public static bool CanFindServer()
    {
        Debug.Log("Pinging server...");

        FindServerPing = new Ping(mSAddr);
        
        float mStartPingTime = Time.realtimeSinceStartup;
        float mEndPingTime = mStartPingTime + mSPingWaitTime;

        // Stops as soon as the ping completes or five seconds of real time pass; the counter
        // inside only feeds the log. Returns false on timeout.
        while (!FindServerPing.isDone && Time.realtimeSinceStartup < mEndPingTime)
        {
            if (mStartPingTime < mEndPingTime)
            {
                mStartPingTime += Time.deltaTime;
                string printString = ("Time searching for server: " + mStartPingTime);
                Debug.Log(printString);
            }
        }

        return FindServerPing.isDone;
    }    
    
    public static void FinishedPing()
    {
        FindServerPing.DestroyPing();
    }

    public static void WaitForConnection()
    {
        Debug.Log("Waiting for connection...");
        Network.Connect(mSAddr, mSPort);
        float mStartWaitForConnection = Time.realtimeSinceStartup;
        float mEndWaitForConnection = mStartWaitForConnection + mSConnectWaitTime;

        // The counter grows by the frame's deltaTime, which stays fixed within one frame. The pass
        // count is therefore the wait time over deltaTime, for example 30 / 0.02 = 1500 passes,
        // all run in the current frame.
        while (mStartWaitForConnection < mEndWaitForConnection)
        {
            mStartWaitForConnection += Time.deltaTime;
            string printString = ("Time waiting for connection: " + mStartWaitForConnection);
            Debug.Log(printString);
        }
    }

    public static void AttemptConnectToServer()
    {
        // Connects only from the Disconnected state; any other peer state just logs.
        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            Network.Connect(mSAddr, mSPort);
        }
        else
        {
            Debug.Log("You're already connected, what's up here?");
        }

    }
    
    public static void WaitForVerification()
    {
        Debug.Log("Waiting for verification...");
        
        float mStartWaitingForVerification = Time.realtimeSinceStartup;
        float mEndWaitingForVerification = mStartWaitingForVerification + mSVerifyWaitTime;

        while (mStartWaitingForVerification < mEndWaitingForVerification)
        {
            mStartWaitingForVerification += Time.deltaTime;
            string printString = ("Time waiting for verification: " + mStartWaitingForVerification);
            Debug.Log(printString);
        }
    }
}
