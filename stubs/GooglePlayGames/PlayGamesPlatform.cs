// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): the same Play Games stand-in as
// UnityEngine.Social's, which records the steps for the signed-in player and refuses them while nobody is signed in.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool success = Social.IncrementProgress(achievementID, steps);
            callback?.Invoke(success);
        }
    }
}
