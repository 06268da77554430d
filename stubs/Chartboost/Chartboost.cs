// Stand-in for the Chartboost rewarded-video SDK (ChartboostSDK). No ad service can be had here:
// the SDK counts as initialized once its component exists, and showRewardedVideo "plays" a video
// for VIDEO_SECONDS of game time, then raises didCompleteRewardedVideo and didDismissRewardedVideo.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        Internal = 0,
    }

    public sealed class CBLocation
    {
        CBLocation(string in_name)
        {
            _name = in_name;
        }

        readonly string _name;

        public static readonly CBLocation Default = new CBLocation("Default");

        public override string ToString()
        {
            return _name;
        }
    }

    public class Chartboost : MonoBehaviour
    {
        public const float VIDEO_SECONDS = 3f;
        const int REWARD = 1;

        static Chartboost _instance;
        static CBLocation _playing;
        static float _playingUntil;

        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;

        void Awake()
        {
            if (!_instance)
            {
                _instance = this;
            }
        }

        public static bool isInitialized()
        {
            return _instance;
        }

        /// <summary>
        /// This stub shows nothing and fetches no ad: it logs and marks the location as playing
        /// until VIDEO_SECONDS of game time pass, where the real SDK presents a video from its
        /// network.
        /// </summary>
        public static void showRewardedVideo(CBLocation in_location)
        {
            if (!_instance)
            {
                didFailToLoadRewardedVideo?.Invoke(in_location, CBImpressionError.Internal);
                return;
            }
            Engine.log("(a rewarded video plays for " + VIDEO_SECONDS + " seconds)");
            _playing = in_location;
            _playingUntil = Time.time + VIDEO_SECONDS;
        }

        void Update()
        {
            if (this != _instance || _playing == null || Time.time < _playingUntil)
            {
                return;
            }
            CBLocation location = _playing;
            _playing = null;
            didCompleteRewardedVideo?.Invoke(location, REWARD);
            didDismissRewardedVideo?.Invoke(location);
        }
    }
}
