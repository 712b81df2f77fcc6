// Stand-in for PUN 2 (Photon.Pun, Photon.Realtime) and the Photon cloud: not Photon, a plain
// in-process room on "the server" with this client and the other players the host lets in. Actor
// numbers count from 1 in order of joining, the first in the room is master; callbacks are queued and
// delivered at the end of the frame; RPCs that include this client run its [PunRPC] methods at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        internal Player(int actorNumber)
        {
            ActorNumber = actorNumber;
        }

        public int ActorNumber { get; internal set; }
        public bool IsLocal => this == Pun.PhotonNetwork.LocalPlayer;
    }

    public class RoomOptions
    {
        public int MaxPlayers;
    }
}

namespace Photon.Pun
{
    using Photon.Realtime;

    public enum RpcTarget
    {
        All,
        AllBuffered
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public interface IPunPrefabPool
    {
        GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
        void Destroy(GameObject gameObject);
    }

    // Not a PUN API: the cloud's one room, and the host's entries for other players.
    public static class PhotonCloud
    {
        internal static readonly List<Player> room = new List<Player>();
        internal static Player local = new Player(-1);
        internal static Player master;
        internal static bool connected;
        internal static int maxPlayers;
        static int lastActor;
        static int lastViewID;
        static readonly Queue<Action> pending = new Queue<Action>();

        // Another player enters (creating the room for 20, as this program does, when there is none);
        // once this client is in the room, their PlayerNode appears here, owned by them.
        public static Player Join()
        {
            if (room.Count == 0) maxPlayers = 20;
            if (room.Count >= maxPlayers) return null;
            var player = Enter(new Player(0));
            if (PhotonNetwork.InRoom) Spawn("PlayerNode", player.ActorNumber);
            return player;
        }

        // Another player leaves: their objects are destroyed, the callbacks told, and a new master chosen.
        public static bool Leave(int actorNumber)
        {
            var player = room.Find(p => p.ActorNumber == actorNumber);
            if (player == null || player.IsLocal) return false;
            room.Remove(player);
            bool masterLeft = master == player;
            if (masterLeft) master = room.FirstOrDefault();
            if (!PhotonNetwork.InRoom) return true;
            foreach (var view in GameObject.all.Select(go => go.GetComponent<PhotonView>()).Where(v => v != null && v.OwnerActorNr == actorNumber).ToArray())
            {
                PhotonNetwork.PrefabPool.Destroy(view.gameObject);
            }
            Callback(c => c.OnPlayerLeftRoom(player));
            var newMaster = master;
            if (masterLeft) Callback(c => c.OnMasterClientSwitched(newMaster));
            return true;
        }

        // An RPC from another client arrives at this view; text arguments are read as the method's parameter types.
        public static void ReceiveRpc(PhotonView view, string methodName, params object[] parameters)
        {
            view.Execute(methodName, parameters);
        }

        public static void Reset()
        {
            room.Clear();
            pending.Clear();
            local = new Player(-1);
            master = null;
            connected = false;
            lastActor = 0;
            lastViewID = 0;
        }

        internal static Player Enter(Player player)
        {
            player.ActorNumber = ++lastActor;
            room.Add(player);
            if (master == null) master = player;
            return player;
        }

        internal static bool HasRoomForMore => room.Count > 0 && room.Count < maxPlayers;

        internal static GameObject Spawn(string prefabName, int ownerActor)
        {
            var go = PhotonNetwork.PrefabPool.Instantiate(prefabName, Vector3.zero, Quaternion.identity);
            foreach (var view in go.GetComponents<PhotonView>())
            {
                view.ViewID = ++lastViewID;
                view.ownerActor = ownerActor;
            }
            go.SetActive(true);
            return go;
        }

        internal static void Callback(Action<MonoBehaviourPunCallbacks> callback)
        {
            pending.Enqueue(() =>
            {
                foreach (var target in EngineLoop.behaviours.OfType<MonoBehaviourPunCallbacks>().Where(b => b.Ready).ToArray()) callback(target);
            });
        }

        internal static void Later(Action action)
        {
            pending.Enqueue(action);
        }

        internal static void Dispatch()
        {
            while (pending.Count > 0) pending.Dequeue()();
        }
    }

    public static class PhotonNetwork
    {
        public static IPunPrefabPool PrefabPool { get; set; }
        public static Player LocalPlayer => PhotonCloud.local;
        public static bool InRoom => PhotonCloud.room.Contains(PhotonCloud.local);
        public static Player MasterClient => InRoom ? PhotonCloud.master : null;
        public static bool IsMasterClient => InRoom && MasterClient == LocalPlayer;
        public static Player[] PlayerList => InRoom ? PhotonCloud.room.ToArray() : new Player[0];

        public static bool ConnectUsingSettings()
        {
            PhotonCloud.connected = true;
            PhotonCloud.Callback(c => c.OnConnectedToMaster());
            return true;
        }

        public static bool JoinRandomRoom()
        {
            if (!PhotonCloud.connected || InRoom) return false;
            if (PhotonCloud.HasRoomForMore) JoinRoom();
            else PhotonCloud.Callback(c => c.OnJoinRandomFailed(32760, "No match found"));
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            // roomName is ignored and there is only one room, so creating fails whenever anyone is
            // already in it. In PUN, rooms are told apart by their names.
            if (!PhotonCloud.connected || PhotonCloud.room.Count > 0) return false;
            PhotonCloud.maxPlayers = roomOptions.MaxPlayers;
            JoinRoom();
            return true;
        }

        // This client enters; then the PlayerNodes of those already there arrive, as PUN replicates them.
        static void JoinRoom()
        {
            PhotonCloud.Enter(PhotonCloud.local);
            PhotonCloud.Callback(c => c.OnJoinedRoom());
            PhotonCloud.Later(() =>
            {
                foreach (var other in PhotonCloud.room.Where(p => !p.IsLocal)) PhotonCloud.Spawn("PlayerNode", other.ActorNumber);
            });
        }

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            // The rotation, group and data arguments are ignored. PUN applies the rotation and
            // hands the data to the new object.
            var go = PhotonCloud.Spawn(prefabName, LocalPlayer.ActorNumber);
            go.transform.position = position;
            return go;
        }

        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!IsMasterClient) return null;
            var go = PhotonCloud.Spawn(prefabName, 0);
            go.transform.position = position;
            return go;
        }
    }

    public class PhotonView : MonoBehaviour
    {
        internal int ownerActor;

        public int ViewID { get; set; }
        public int OwnerActorNr => ownerActor;
        public Player Owner => ownerActor == 0 ? PhotonNetwork.MasterClient : PhotonCloud.room.Find(p => p.ActorNumber == ownerActor);
        public bool IsMine => Owner != null && Owner.IsLocal;

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            // Either target only runs this client's methods at once, and nothing goes to other
            // players. PUN sends the call to the room, and for AllBuffered it keeps the call for
            // players who join later; here nothing is stored.
            Execute(methodName, parameters);
        }

        public void RPC(string methodName, Player targetPlayer, params object[] parameters)
        {
            // A call aimed at another player only writes a log line here. PUN would deliver it to
            // that player's client.
            if (targetPlayer != null && targetPlayer.IsLocal) Execute(methodName, parameters);
            else Debug.Log("RPC " + methodName + " goes to player " + targetPlayer?.ActorNumber + ", whose code does not run here");
        }

        internal void Execute(string methodName, object[] parameters)
        {
            bool found = false;
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var types = method.GetParameters();
                    if (method.Name != methodName || !method.IsDefined(typeof(PunRPC)) || types.Length != parameters.Length) continue;
                    found = true;
                    var args = parameters.Select((p, i) => p is string s && types[i].ParameterType != typeof(string) ? Convert.ChangeType(s, types[i].ParameterType, CultureInfo.InvariantCulture) : p).ToArray();
                    try
                    {
                        method.Invoke(behaviour, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                }
            }
            if (!found) Debug.LogError("RPC method '" + methodName + "' not found on " + gameObject.name);
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView view;

        public PhotonView photonView
        {
            get
            {
                if (view == null) view = GetComponent<PhotonView>();
                return view;
            }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnJoinRandomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnMasterClientSwitched(Player newMasterClient)
        {
        }

        public virtual void OnPlayerLeftRoom(Player otherPlayer)
        {
        }
    }
}
