/*
 * Holds login callbacks and the signed-in player's name and id. Login stores both callbacks and
 * immediately runs the failure one when it is set.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenter
{
    private static System.Action _OK;
    private static System.Action _NotOK;

    public static string userName = string.Empty;
    public static string userId = string.Empty;

    public static void Login(System.Action OK, System.Action NotOk)
    {
        _OK = OK;
        _NotOK = NotOk;

        if(_NotOK != null)
            _NotOK();
    }

    /// <summary>
    /// On success, copies the local user's name and id before running the success callback.
    /// </summary>
    private static void HandLogin(bool success)
    {
        if(success)
        {
            userName = Social.localUser.userName;
            userId = Social.localUser.id;
            if (_OK != null)
                _OK();
        }
        else
        {
            if (_NotOK != null)
                _NotOK();
        }
    }
}
