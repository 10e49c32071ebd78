// Stand-in for UnitySocketIO's SocketIO.SocketIOComponent (not rebuilt): emits go to the attached in-process server; events from it reach the On handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOComponent : MonoBehaviour
    {
        // Set by the host before the game connects; none means emits are only logged.
        public static ISocketServer server;

        [NonSerialized] readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.ContainsKey(ev))
            {
                handlers[ev] = new List<Action<SocketIOEvent>>();
            }
            handlers[ev].Add(callback);
        }

        public void Emit(string ev)
        {
            Emit(ev, null);
        }

        public void Emit(string ev, JSONObject data)
        {
            if (server == null)
            {
                Debug.Log("SocketIO: no server attached, emit dropped: " + ev);
                return;
            }
            server.OnClientEmit(this, ev, data);
        }

        public void EmitEvent(SocketIOEvent ev)
        {
            List<Action<SocketIOEvent>> list;
            if (!handlers.TryGetValue(ev.name, out list))
            {
                return;
            }
            // A copy, so handlers may add handlers while they run.
            foreach (Action<SocketIOEvent> handler in list.ToArray())
            {
                handler(ev);
            }
        }
    }
}
