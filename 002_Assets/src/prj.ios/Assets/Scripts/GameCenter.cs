/*
 * Wraps Unity's Social API for Game Center: connectivity and sign-in checks, local and remote
 * player details, authentication, achievements and leaderboard scores. Connectivity comes from
 * Service.instance.internetState, and isPlayerAuthenticated guards the achievement UI and both
 * reporting methods, so they do nothing while offline or signed out. A successful sign-in switches
 * the multiplayer mode and account ID.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using MEService;

public static class GameCenter
{
    public static void init()
    {
    }

    private static void handleEmpty(bool state)
    {
        return;
    }

    public static bool isMultiplayerMode()
    {
        return false;
    }

    /// <summary>
    /// Only checks connectivity; it does not check whether the local user is signed in.
    /// </summary>
    public static bool isGameCenterAvailable()
    {
        if (Service.instance.internetState != InternetState.Connected)
        {
            return false;
        }
        return true;
    }

    public static string localPlayerName()
    {
        return UnityEngine.Social.localUser.userName;
    }

    public static Texture2D localPlayerImage()
    {
        return UnityEngine.Social.localUser.image;
    }

    public static void remotePlayer(string userId, Action<Texture2D> callback, Action<string> callbackName)
    {
        // LoadUsers answers asynchronously; the image callback runs before the name callback, and
        // an empty result yields null and an empty string.
        UnityEngine.Social.LoadUsers(new string[] { userId }, (UnityEngine.SocialPlatforms.IUserProfile[] result ) =>
        {
            callback(result.Length > 0 ? result[0].image : null);
            callbackName(result.Length > 0 ? result[0].userName : string.Empty);
        });

        return;
    }

    public static bool isPlayerAuthenticated()
    {
        // Returns false while offline even if Social still reports the local user as
        // authenticated.
        if (Service.instance == null || Service.instance.internetState != InternetState.Connected)
        {
            return false;
        }
        return UnityEngine.Social.localUser.authenticated;
    }

    public static void authenticateLocalPlayer(Action<bool> callback)
    {
        UnityEngine.Social.localUser.Authenticate((bool result) =>
        {
            // On failure the mode falls back to NativeUnity, and the Game Center prompt appears
            // only when connected; callback runs after the mode is set.
            if (result)
            {
                NetworkSolutionReference.multiplayerMode = MultiplayerMode.GameCenter;
                SysInfo.UpdateAccountID(UnityEngine.Social.localUser.id);
            }
            else
            {
                NetworkSolutionReference.multiplayerMode = MultiplayerMode.NativeUnity;
                if (Service.instance.internetState == InternetState.Connected)
                {
					ShopMainBridge.ShowNeedGameCenter();
                }
            }

            callback(result);
        });
    }

    public static void showAchievements()
    {
        if (isPlayerAuthenticated())
        {
            UnityEngine.Social.ShowAchievementsUI();
        }
    }

    public static void resetAchievements()
    {
        // Unlike the other achievement calls, this is not gated on authentication; handleEmpty
        // discards the result.
        UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements(handleEmpty);
    }

    public static void reportAchievement(string achievementID, float value)
    {
        if (isPlayerAuthenticated())
        {
            // The success flag is ignored, so a failed report is neither retried nor surfaced.
            UnityEngine.Social.ReportProgress(achievementID, value, (bool success) =>
            {
            });
        }
    }

    public static void reportScore(int value, string leaderboardID)
    {
        if (isPlayerAuthenticated())
        {
            UnityEngine.Social.ReportScore(value, leaderboardID, (bool success) =>
            {
            });
        }
    }
}
