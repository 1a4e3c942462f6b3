// Stand-ins for the outside SDKs the game calls: Unity Ads, Google Play Games sign-in with
// Social.localUser, the GJCNativeShare and PELDEFENNativeShare plugins, AndroidJavaClass/Object
// (no Android here), and the DG.Tweening and Photon.Realtime namespaces (nothing in them is called).
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("Ads: initialized " + gameId);
        }

        /// <summary>
        /// IsReady always returns true in this stub, for any placement, whereas Unity Ads reports
        /// whether an ad for the placement is loaded.
        /// </summary>
        public static bool IsReady(string placementId = null)
        {
            return true;
        }

        /// <summary>
        /// The callback runs at once, inside this call, always with Finished, whereas Unity Ads
        /// first plays the ad and reports Failed, Skipped or Finished when it ends.
        /// </summary>
        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Debug.Log("Ads: shown " + (placementId ?? "default"));
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }

        public static void Show(ShowOptions showOptions)
        {
            Show(null, showOptions);
        }

        public static class Banner
        {
            public static void Show(string placementId = null)
            {
                Debug.Log("Ads: banner shown " + (placementId ?? "default"));
            }

            public static void Hide(bool destroy = false)
            {
                Debug.Log("Ads: banner hidden");
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = PlayGamesPlatform.Instance;

        public static ILocalUser localUser => Active.localUser;
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    enum NamespacePlaceholder
    {
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName => "Player";
        public string id => SystemInfo.deviceUniqueIdentifier;
        public string Email => id + "@device.local";

        /// <summary>
        /// Sign-in always succeeds at once in this stub, with no sign-in screen, whereas Google
        /// Play Games can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        public string GetIdToken()
        {
            return authenticated ? "id-token-" + id : "";
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public ILocalUser localUser => user;

        /// <summary>
        /// The configuration is ignored in this stub.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public string GetServerAuthCode()
        {
            return user.authenticated ? "auth-code-" + user.id : null;
        }
    }
}

namespace DG.Tweening
{
    enum NamespacePlaceholder
    {
    }
}

namespace Photon.Realtime
{
    enum NamespacePlaceholder
    {
    }
}

public class GJCNativeShare
{
    public static GJCNativeShare Instance { get; } = new GJCNativeShare();
    public Action<string> onShareSuccess;
    public Action<string> onShareCancel;
}

public class PELDEFENNativeShare
{
    public static PELDEFENNativeShare Instance { get; } = new PELDEFENNativeShare();

    public void NativeShare(string text, Texture2D texture)
    {
        Debug.Log("NativeShare: " + text + (texture == null ? "" : " with an image " + texture.width + "x" + texture.height));
    }
}
