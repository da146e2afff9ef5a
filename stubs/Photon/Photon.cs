// Stand-in for Photon PUN (Photon Unity Networking) and ExitGames' Hashtable: one in-process
// client with offline rooms. Connect, join lobby and join-or-create room happen at once and call
// OnJoinedLobby / OnJoinedRoom on every script by SendMessage. Instantiate loads a prefab by name
// and gives its PhotonView to the local player. Each frame every view that is mine and has a copy
// is written through OnPhotonSerializeView of its observed components and read by every in-process
// copy with the same view id that is not mine (a test or the host may add such a copy for another
// player); with no copy nothing is written, as Photon sends nothing while a player is alone.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        /// <summary>A missing key reads as null, as in Photon.</summary>
        public new object this[object key]
        {
            get { object value; TryGetValue(key, out value); return value; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
    }
}

public class PhotonPlayer
{
    public readonly int ID;
    public string NickName;
    public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();

    public PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
    }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> entry in propertiesToSet) CustomProperties[entry.Key] = entry.Value;
    }

    public override string ToString() { return "#" + ID + " '" + NickName + "'"; }
}

public class Room
{
    public string Name;
    public int MaxPlayers;
    public PhotonPlayer masterClient;
    public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> entry in propertiesToSet) CustomProperties[entry.Key] = entry.Value;
    }

    public override string ToString() { return "Room: '" + Name + "'"; }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
    {
        this.sender = sender;
        photonView = view;
    }
}

public class PhotonStream
{
    private readonly List<object> data;
    private int readIndex;
    public readonly bool isWriting;

    public PhotonStream(bool write, List<object> incoming)
    {
        isWriting = write;
        data = incoming ?? new List<object>();
    }

    public void SendNext(object obj) { data.Add(obj); }
    public object ReceiveNext() { return data[readIndex++]; }
    public List<object> Data { get { return data; } }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;
    public List<Component> ObservedComponents = new List<Component>();

    public bool isMine { get { return owner == PhotonNetwork.player; } }

    internal void Serialize(PhotonStream stream)
    {
        PhotonMessageInfo info = new PhotonMessageInfo(owner, this);
        foreach (Component observed in ObservedComponents)
        {
            MethodInfo method = observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(observed, new object[] { stream, info });
        }
    }
}

/// <summary>Sends each frame's state from the views that are mine to their remote copies.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    void Update()
    {
        PhotonView[] views = FindObjectsOfType<PhotonView>();
        foreach (PhotonView view in views)
        {
            if (!view.isMine) continue;
            List<PhotonView> copies = new List<PhotonView>();
            foreach (PhotonView copy in views)
            {
                if (copy != view && copy.viewID == view.viewID && !copy.isMine) copies.Add(copy);
            }
            // As Photon, nothing is written while no other player's copy would read it.
            if (copies.Count == 0) continue;
            PhotonStream written = new PhotonStream(true, null);
            view.Serialize(written);
            foreach (PhotonView copy in copies)
            {
                copy.Serialize(new PhotonStream(false, new List<object>(written.Data)));
            }
        }
    }
}

public static class PhotonNetwork
{
    public static readonly PhotonPlayer player = new PhotonPlayer(1, string.Empty);
    public static bool connected;
    public static Room room;

    private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    private static int lastViewID;
    private static GameObject handler;

    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static PhotonPlayer masterClient { get { return room == null ? null : room.masterClient; } }
    public static bool isMasterClient { get { return masterClient == player; } }

    /// <summary>Connects and, as Photon's auto-join does, joins the default lobby.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        connected = true;
        if (!handler)
        {
            handler = new GameObject("PhotonMono", typeof(PhotonHandler));
            Object.DontDestroyOnLoad(handler);
        }
        return JoinLobby();
    }

    public static bool JoinLobby()
    {
        SendToAll("OnJoinedLobby");
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!rooms.TryGetValue(roomName, out room))
        {
            room = new Room();
            room.Name = roomName;
            room.MaxPlayers = roomOptions.MaxPlayers;
            room.masterClient = player;
            if (roomOptions.CustomRoomProperties != null) room.SetCustomProperties(roomOptions.CustomRoomProperties);
            rooms[roomName] = room;
        }
        SendToAll("OnJoinedRoom");
        return true;
    }

    public static void Disconnect()
    {
        connected = false;
        // The only player leaves, so the room closes.
        if (room != null) rooms.Remove(room.Name);
        room = null;
    }

    public static void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return InstantiateFor(player, ++lastViewID, prefabName, position, rotation);
    }

    /// <summary>Creates a copy of a networked prefab owned by the given player under the given view id.</summary>
    public static GameObject InstantiateFor(PhotonPlayer owner, int viewID, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = (GameObject)Resources.Load(prefabName);
        PhotonView prefabView = prefab.GetComponent<PhotonView>();
        // The view is set on the prefab before the copy, so the copy's Awake already knows its owner.
        prefabView.owner = owner;
        prefabView.viewID = viewID;
        GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
        prefabView.owner = null;
        prefabView.viewID = 0;
        return go;
    }

    private static void SendToAll(string methodName)
    {
        List<GameObject> receivers = new List<GameObject>();
        foreach (UnityEngine.MonoBehaviour script in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            if (!receivers.Contains(script.gameObject)) receivers.Add(script.gameObject);
        }
        foreach (GameObject go in receivers) go.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
    }
}
