/*
 * Downloads the asset bundles listed by a REST service for the current platform and indexes them
 * for lookup. UpdateBundles requests the bundle list, and GetBundleList parses it or falls back to
 * the copy cached in PlayerPrefs. GetBundles and GetBundleURL then alternate as web callbacks:
 * each bundle's URL is fetched, the bundle is downloaded with its version and checksum, and it is
 * registered before the next index is requested. All state is static and shared. Progress is
 * exposed through the Download properties and Steps, and OnUpdated is raised when the chain ends,
 * whether it ended by success or by failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Framework.Serialization.JSon;
using Framework.Web;

namespace Framework.AssetBundle
{
    public class AssetBundleDatabase
    {
        public const string ASSETS = "/rest/assets/";
        public const string GETURL = "/rest/assets/getUrl/";

        public const string AUTH = "Authorization";
        public const string AUTH_KEY = "Basic YOUR_BASE64_CREDENTIALS";

        /// <summary>
        /// Sent with the list and URL requests, so each of them carries AUTH_KEY under the
        /// Authorization header; the bundle download call itself is made without it.
        /// </summary>
        public static Dictionary<string, string> header = new Dictionary<string, string> 
        { 
	        { AUTH, AUTH_KEY },
        };

        /// <summary>
        /// Maps the running platform to the build target whose number is appended to ASSETS; the
        /// editors share their standalone player's target, so an editor run fetches the same
        /// bundles as that player.
        /// </summary>
        public static Dictionary<RuntimePlatform, AssetBuildTarget> runtimeConversion = new Dictionary<RuntimePlatform, AssetBuildTarget>()
        {
            { RuntimePlatform.Android                               , AssetBuildTarget.Android},
	        { RuntimePlatform.BB10Player                            , AssetBuildTarget.BlackBerry},
	        { RuntimePlatform.IPhonePlayer                          , AssetBuildTarget.iPhone},
	        { RuntimePlatform.LinuxPlayer                           , AssetBuildTarget.StandaloneLinuxUniversal},
	        { RuntimePlatform.OSXDashboardPlayer                    , AssetBuildTarget.StandaloneOSXUniversal},
	        { RuntimePlatform.OSXEditor                             , AssetBuildTarget.StandaloneOSXUniversal},
	        { RuntimePlatform.OSXPlayer                             , AssetBuildTarget.StandaloneOSXUniversal},
	        { RuntimePlatform.OSXWebPlayer                          , AssetBuildTarget.WebPlayer},
	        { RuntimePlatform.PS3                                   , AssetBuildTarget.PS3},
	        { RuntimePlatform.WindowsPlayer                         , AssetBuildTarget.StandaloneWindows},
	        { RuntimePlatform.WindowsEditor                         , AssetBuildTarget.StandaloneWindows},
	        { RuntimePlatform.WindowsWebPlayer                      , AssetBuildTarget.WebPlayer},
	        { RuntimePlatform.WP8Player                             , AssetBuildTarget.WP8Player},
            { RuntimePlatform.XBOX360                               , AssetBuildTarget.XBOX360},
        };

        // Events
        public static event GenericEventHandler OnUpdated;

        // Static
        private static List<AssetBundleDefinition> bundleDefinitions = new List<AssetBundleDefinition>();
        /// <summary>
        /// Index into bundleDefinitions of the bundle being fetched; it starts at -1 so the first
        /// GetBundles call advances it to 0, and it ends equal to the count once every definition
        /// has been handled.
        /// </summary>
        private static int bundleIndex = -1;
        /// <summary>
        /// The bundle download returned by WebService.Call, read by the progress properties; only
        /// bundle downloads set it, not the list or URL requests.
        /// </summary>
        private static WWW download = null;
        private static string downloadName = string.Empty;
        private static AssetBundleSteps steps = AssetBundleSteps.Launching;
        private static Dictionary<string, UnityEngine.AssetBundle> bundlesByName = new Dictionary<string, UnityEngine.AssetBundle>();
        private static Dictionary<AssetBundleDescriptor, UnityEngine.AssetBundle> bundlesByDescriptor = new Dictionary<AssetBundleDescriptor, UnityEngine.AssetBundle>();
        /// <summary>
        /// Descriptors grouped by their Type; each list is created in GetBundles when its type is
        /// first seen, and is appended to after that.
        /// </summary>
        private static Dictionary<AssetBundleType, List<AssetBundleDescriptor>> descriptorsByType = new Dictionary<AssetBundleType,List<AssetBundleDescriptor>>();

        public static int DownloadCount
        {
            get
            {
                return bundleDefinitions.Count;
            }
        }

        /// <summary>
        /// -1 before the first bundle request; with three definitions it takes 0, 1 and 2 while
        /// downloading and ends at 3.
        /// </summary>
        public static int DownloadCurrentIndex
        {
            get
            {
                return bundleIndex;
            }
        }

        /// <summary>
        /// Reports 1 when no bundle download exists yet, so a progress bar reads full rather than
        /// empty.
        /// </summary>
        public static float DownloadProgress
        {
            get
            {
                if (download == null)
                    return 1.0f;
                return download.progress;
            }
        }

        /// <summary>
        /// Size and transferred both fall back to 1 with no download, so their ratio is 1/1 rather
        /// than a division by zero.
        /// </summary>
        public static int DownloadSize
        {
            get
            {
                if (download == null)
                    return 1;
                return download.size;
            }
        }

        public static int DownloadTransfered
        {
            get
            {
                if (download == null)
                    return 1;
                return download.bytesDownloaded;
            }
        }

        public static string DownloadName
        {
            get
            {
                return downloadName;
            }
        }

        public static AssetBundleSteps Steps
        {
            get
            {
                return steps;
            }
        }

        public static bool Loaded
        {
            get
            {
                return steps == AssetBundleSteps.Loaded;
            }
        }

        // Methods
        public static UnityEngine.AssetBundle GetBundleByName ( string name )
        {
            UnityEngine.AssetBundle value = null;
            bundlesByName.TryGetValue(name, out value);
            return value;
        }

        public static UnityEngine.AssetBundle GetBundleByDescriptor (AssetBundleDescriptor descriptor )
        {
            UnityEngine.AssetBundle value = null;
            bundlesByDescriptor.TryGetValue(descriptor, out value);
            return value;
        }


        /// <summary>
        /// A type with no loaded bundles yields a fresh empty list that is not stored, so adding to
        /// it registers nothing; a stored list is returned as is, and changes to it show in later
        /// lookups.
        /// </summary>
        public static List<AssetBundleDescriptor> GetDescriptorsByType ( AssetBundleType type )
        {
            List<AssetBundleDescriptor> value;
            if (!descriptorsByType.TryGetValue(type, out value))
                value = new List<AssetBundleDescriptor>();
            return value;
        }


        /// <summary>
        /// Starts the chain. Only a platform present in runtimeConversion sends a request: on
        /// Android, for example, it sends ASSETS followed by the numeric value of
        /// AssetBuildTarget.Android, and the reply arrives in GetBundleList.
        /// </summary>
        public static void UpdateBundles()
        {
            steps = AssetBundleSteps.Getting;

            AssetBuildTarget buildTarget;
            if (runtimeConversion.TryGetValue(Application.platform, out buildTarget))
            {
                WebService.Call(ASSETS + (int)buildTarget, header, GetBundleList, null);
            }
        }

        private static void GetBundleList(WebCall call)
        {
            // On a failed call, the last list saved in PlayerPrefs is reused so bundles can still
            // be fetched; with no saved list, the update ends at once as Loaded.
            if (!call.CheckCall())
            {
                if (PlayerPrefs.HasKey(ASSETS))
                {
                    steps = AssetBundleSteps.Loading;

                    string result = PlayerPrefs.GetString(ASSETS);
                    bundleDefinitions = Framework.Serialization.JSon.JSonManager.ToObject<List<AssetBundleDefinition>>(result);
                }
                else
                {
                    steps = AssetBundleSteps.Loaded;

                    if (OnUpdated != null)
                        OnUpdated();

                    return;
                }
            }
            else
            {
                var www = call.WWW;

                bundleDefinitions = JSonManager.ToObject<List<AssetBundleDefinition>>(www.text);

                // The raw JSON is saved under the ASSETS key so that the fallback above has a list
                // to read after a later failure.
                PlayerPrefs.SetString(ASSETS, www.text);
                PlayerPrefs.Save();
            }
            
            steps = AssetBundleSteps.Downloading;
            // Passing null skips the registration branch in GetBundles and only advances the index
            // to the first definition.
            GetBundles(null);
        }

        /// <summary>
        /// Reads the URL payload for the definition passed as the call's tag, then starts the
        /// bundle download with GetBundles as its callback and the same definition as its tag. A
        /// failed call, an unparsable payload or a non-zero errorCode ends the whole chain as
        /// Loaded, and the remaining bundles are not fetched.
        /// </summary>
        private static void GetBundleURL(WebCall call)
        {
            if (call != null)
            {
                if (!call.CheckCall())
                {
                    steps = AssetBundleSteps.Loaded;

                    if (OnUpdated != null)
                        OnUpdated();

                    return;
                }

                var www = call.WWW;
                var def = (AssetBundleDefinition)call.Tag;
                var payload = JSonManager.ToObject<AssetBundleURL>(www.text);

                if (payload == null || payload.errorCode != 0)
                {
                    steps = AssetBundleSteps.Loaded;

                    if (OnUpdated != null)
                        OnUpdated();
                    return;
                }

                downloadName = def.name;
                // The returned download is kept so the progress properties can follow it while it
                // runs.
                download = WebService.Call(payload.url, def.version, def.checksum, GetBundles, def);
            }
        }

        public class AssetBundleURL
        {
            public int errorCode;
            public string url;
        }

        /// <summary>
        /// When call is non-null, registers the bundle that just arrived; it then requests the URL
        /// of the next definition, or raises OnUpdated once the index passes the end. A failed
        /// download ends the chain as Loaded.
        /// </summary>
        private static void GetBundles(WebCall call)
        {
            if (call != null)
            {
                if (!call.CheckCall())
                {
                    steps = AssetBundleSteps.Loaded;

                    if (OnUpdated != null)
                        OnUpdated();

                    return;
                }

                var www = call.WWW;
                var def = (AssetBundleDefinition)call.Tag;

                // A bundle may hold an asset named NAME that describes it; a bundle without one
                // gets a new descriptor typed Scenes so that it can still be indexed.
                var desc = www.assetBundle.LoadAsset(AssetBundleDescriptor.NAME) as AssetBundleDescriptor;
                if (desc == null)
                {
                    desc = ScriptableObject.CreateInstance<AssetBundleDescriptor>();
                    desc.Type = AssetBundleType.Scenes;
                }

                // Dictionary.Add throws on a duplicate key, so two definitions with the same name
                // make this line throw.
                bundlesByName.Add(def.name, www.assetBundle);
                bundlesByDescriptor.Add(desc, www.assetBundle);

                List<AssetBundleDescriptor> list;
                if (descriptorsByType.TryGetValue(desc.Type, out list))
                {
                    list.Add(desc);
                }
                else
                {
                    descriptorsByType.Add(desc.Type, new List<AssetBundleDescriptor>() { desc } );
                }
            }
            ++bundleIndex;

            if (bundleIndex < bundleDefinitions.Count)
            {
                AssetBundleDefinition def = bundleDefinitions[bundleIndex];

                WebService.Call(GETURL + def.id, header, GetBundleURL, def);
            }
            else
            {
                if (OnUpdated != null)
                    OnUpdated();

                steps = AssetBundleSteps.Loaded;
            }
        }
    }

    /// <summary>
    /// One entry of the bundle-list JSON: version and checksum go to the download call, id is
    /// appended to GETURL, and name keys bundlesByName.
    /// </summary>
    public class AssetBundleDefinition
    {
        public int errorCode;
        public string id;
        public string name;
        public int platform;
        public uint checksum;
        public int version;

        public AssetBundleDefinition() { }

        public AssetBundleDefinition( string name, int version, uint checksum )
        {
            this.name = name;
            this.version = version;
            this.checksum = checksum;
        }

        /// <summary>
        /// Parses id on each read, so a definition built with the three-argument constructor, which
        /// leaves id null, or one holding a non-GUID string throws here.
        /// </summary>
        public Guid ID
        {
            get
            {
                return new Guid(id);
            }
            set
            {
                id = value.ToString();
            }
        }
    }

    /// <summary>
    /// Stored inside a bundle under the asset name NAME and read back by GetBundles to classify
    /// that bundle.
    /// </summary>
    [AdvancedInspector]
    public class AssetBundleDescriptor : ScriptableObject
    {
        public const string NAME = "Descriptor";

        [SerializeField]
        int version;
        [SerializeField]
        AssetBundleType type;
        [SerializeField]
        string description;
        [SerializeField]
        string[] objectNames = new string[] {};

        [Inspect]
        [ReadOnly]
        public int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        [Inspect]
        public AssetBundleType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [Inspect]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        [Inspect]
        public string[] ObjectNames
        {
            get
            {
                return objectNames;
            }
            set
            {
                objectNames = value;
            }
        }
    }
}
