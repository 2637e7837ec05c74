// Stand-in for Photon PUN 2's PhotonNetwork (Photon PUN 2): the client API over the in-process server; operations complete on a later frame.
using System;
using System.IO;
using System.Text.Json;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public class ServerSettingsAsset
    {
        public AppSettings AppSettings;
    }

    public static class SceneManagerHelper
    {
        public static string ActiveSceneName
        {
            get { return SceneManager.GetActiveScene().name; }
        }
    }

    public static class PhotonNetwork
    {
        public static bool AutomaticallySyncScene;
        public static string GameVersion;
        public static bool OfflineMode;
        public static int SendRate = 30;
        public static int SerializationRate = 10;
        public static AuthenticationValues AuthValues;

        private static ServerSettingsAsset settings;
        private static AsyncOperation levelLoad;

        static PhotonNetwork()
        {
            PhotonServer.Hook();
        }

        internal static void ResetValues()
        {
            AutomaticallySyncScene = false;
            GameVersion = null;
            OfflineMode = false;
            SendRate = 30;
            SerializationRate = 10;
            AuthValues = null;
            settings = null;
            levelLoad = null;
        }

        // Read from the project's ProjectSettings/PhotonServerSettings.json.
        public static ServerSettingsAsset PhotonServerSettings
        {
            get
            {
                if (settings == null)
                {
                    settings = new ServerSettingsAsset { AppSettings = new AppSettings() };
                    // Settings come from a JSON file under the data folder, whereas PUN loads the
                    // PhotonServerSettings asset from Resources.
                    string file = Path.Combine(HostSettings.DataDir, "ProjectSettings", "PhotonServerSettings.json");
                    if (File.Exists(file))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                        {
                            settings.AppSettings = JsonSerializer.Deserialize<AppSettings>(doc.RootElement.GetProperty("AppSettings").GetRawText());
                        }
                    }
                }
                return settings;
            }
        }

        public static string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public static Player LocalPlayer
        {
            get { return PhotonServer.Local; }
        }

        // The room's players by actor number; empty outside a room.
        public static Player[] PlayerList
        {
            get { return PhotonServer.PlayerList(); }
        }

        public static Room CurrentRoom
        {
            get { return PhotonServer.Room; }
        }

        public static bool InRoom
        {
            get { return PhotonServer.Room != null; }
        }

        public static bool IsConnected
        {
            get { return OfflineMode || PhotonServer.Connected; }
        }

        public static bool IsMasterClient
        {
            get { return LocalPlayer.IsMasterClient; }
        }

        public static float LevelLoadingProgress
        {
            get
            {
                if (levelLoad == null)
                {
                    return 0f;
                }
                return levelLoad.isDone ? 1f : levelLoad.progress;
            }
        }

        public static bool ConnectUsingSettings()
        {
            // The connection is made a frame later without reading these settings or GameVersion,
            // whereas PUN contacts the configured server and can fail there.
            return PhotonServer.Connect();
        }

        public static bool JoinRoom(string roomName)
        {
            return PhotonServer.JoinRoom(roomName);
        }

        public static bool JoinRandomRoom()
        {
            return PhotonServer.JoinRandomRoom();
        }

        // A null name gets a unique one.
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
        {
            return PhotonServer.CreateRoom(roomName, roomOptions);
        }

        public static bool LeaveRoom()
        {
            return PhotonServer.LeaveRoom();
        }

        public static void Disconnect()
        {
            PhotonServer.Disconnect(DisconnectCause.DisconnectByClientLogic, false);
        }

        public static void LoadLevel(string levelName)
        {
            // Loads the scene only on this client; PUN's LoadLevel also pauses the message queue
            // and, when the master client calls it with AutomaticallySyncScene set, makes the
            // other clients load the scene too.
            levelLoad = SceneManager.LoadSceneAsync(levelName);
        }

        // Clones Resources.Load<GameObject>(prefabName); its views are owned by the local player.
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            if (!InRoom)
            {
                Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room");
                return null;
            }
            // The group argument is ignored here.
            return PhotonServer.Spawn(prefabName, position, rotation, LocalPlayer);
        }

        // A room object: no owner, controlled by the master client; only the master client may create it.
        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            if (!IsMasterClient)
            {
                Debug.LogError("PhotonNetwork.InstantiateSceneObject " + prefabName + ": only the master client may do this");
                return null;
            }
            return PhotonServer.Spawn(prefabName, position, rotation, null);
        }
    }
}
